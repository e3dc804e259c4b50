/*
 * Backs the settings dialog: OK and Cancel set the form's DialogResult, and choosing a connection
 * method overwrites the port box with that method's default port. Its controls, the dictionaries
 * and _pf are public, and the code here never reads them.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace OBSFilePlugin
{
    // コンフィグ画面
    // テキスト色（Color.White）／ GroupBox / Labelの色（Color.White）
    public partial class ConfigWindow : Form
    {
        public PluginFunction? _pf;

        // リスト
        public Dictionary<string, string> OBS_sourceList = new Dictionary<string, string>();    //ソースのリスト
        public Dictionary<string, string> OBS_ResourceList = new Dictionary<string, string>();  //ソース⇒リソースのリスト
        public Dictionary<string, string> OBS_ItemList = new Dictionary<string, string>();      //リソース(アイテム)のリスト

        public ConfigWindow()
        {
            InitializeComponent();              // 初期化
        }

        // ■［キャンセル］ボタン処理
        private void button2_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;        //キャンセル
        }

        // ■［OK］ボタン処理
        private void button1_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it, so ShowDialog returns OK.
            this.DialogResult = DialogResult.OK;            //OK
        }

        private void ConfigWindow_Shown(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Index 0 sets 50001 and index 1 sets 50080, replacing any port typed before; any other
        /// index leaves the port unchanged.
        /// </summary>
        private void BouyoumiMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 通信ポートの設定
            if (BouyoumiMethod.SelectedIndex == 0)
            {
                // Socket通信(50001)
                BouyomiPort.Value = 50001;
            }
            if (BouyoumiMethod.SelectedIndex == 1)
            {
                // HTTP通信(50080)
                BouyomiPort.Value = 50080;
            }
        }
    }
}
