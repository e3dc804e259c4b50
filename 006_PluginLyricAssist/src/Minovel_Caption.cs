using System.Drawing;
using System.Windows.Forms;

namespace Plugin_LyricAssist
{
    // 歌詞の字幕ウィンドウ（スピーカーとタイミングの設定を持つ）
    public partial class Minovel_Caption : Form
    {
        /// <summary>
        /// Plugin reference passed in by the constructor; this form only stores it.
        /// </summary>
        public PluginFunction _pf;

        // プラグインが設定・保存する表示色とフォント
        public Color i_ForeColor = Color.White;
        public Color i_BackColor = Color.Black;
        public Font i_Font;

        public Minovel_Caption(PluginFunction pf)
        {
            _pf = pf;
            InitializeComponent();
            // Taken after InitializeComponent, so i_Font starts as the form's own font.
            i_Font = Font;
        }

        /// <summary>
        /// 手で閉じたときは隠すだけにして、プラグインが再表示・終了時に読み出せるようにする
        /// </summary>
        private void Minovel_Caption_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a user close is turned into Hide; other reasons, such as Windows shutdown, let
            // the form close.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
