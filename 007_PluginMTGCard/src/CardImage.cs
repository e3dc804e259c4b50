/*
 * A resizable window that shows the card picture; a close by the user only hides it, so the same
 * instance can be shown again.
 */
using System.Windows.Forms;

namespace Plugin_MTGCard
{
    public partial class CardImage : Form
    {
        public CardImage()
        {
            InitializeComponent();
        }

        private void CardImage_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
