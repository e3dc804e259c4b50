/*
 * A modal settings dialog for the card plugin. PluginFunction fills its public text boxes and
 * radio buttons before ShowDialog and copies them back only when the result is OK. This class
 * itself only sets the dialog result, offers file and folder pickers for the dictionary and cache
 * paths, and opens the owner's card window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Plugin_MTGCard
{
    public partial class ConfigWindow : Form
    {
        public PluginFunction _pf;
        /// <summary>
        /// Keeps the owning PluginFunction so the dialog can reach its card window.
        /// </summary>
        public ConfigWindow(PluginFunction pf)
        {
            _pf = pf;
            InitializeComponent();
        }

        public Dictionary<String, String> OBS_sourceList = new Dictionary<string, string>();
        public Dictionary<String, String> OBS_ResourceList = new Dictionary<string, string>();
        public Dictionary<String, String> OBS_ItemList = new Dictionary<string, string>();

        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and the value becomes what
            // ShowDialog returns to onRequestConfigWindow.
            DialogResult = DialogResult.OK;
        }

        private void ConfigWindow_Shown(object sender, EventArgs e)
        {

        }

        private void SelectDictionary1_Click(object sender, EventArgs e)
        {


            if (sender == SelectDictionary1)
            {
                // Opens the picker on the path already typed, so the current dictionary file is
                // preselected.
                openFileDialog1.FileName = CardDicName.Text;
            }

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {

                if (sender == SelectDictionary1)
                {
                    // Cancelling the picker leaves the typed path unchanged.
                    CardDicName.Text = openFileDialog1.FileName;
                }

            }
        }

        private void ShowImageWindow_Click(object sender, EventArgs e)
        {
            // Shows the owner's card window; when no owner was given, nothing happens.
            _pf?.ci.Show();
        }

        private void SelectOBSDir_Click(object sender, EventArgs e)
        {

        }

        private void SelectOBSDir_Click_1(object sender, EventArgs e)
        {
            // The folder picker starts at the current cache folder, and cancelling leaves the text
            // box as it was.
            using (FolderBrowserDialog ofg = new FolderBrowserDialog()
            {
                Description = "キャッシュフォルダを決めてください",
                SelectedPath = CacheDir.Text
            })
            {
                if (ofg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                CacheDir.Text = ofg.SelectedPath;
            }
        }
    }
}
