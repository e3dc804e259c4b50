/*
 * Modal dialog that edits the user ruby dictionary in a grid bound to RubiDicSet, and commits any
 * pending edit before closing with OK.
 */
using System;
using System.Windows.Forms;

namespace YNC_NeoPlugin
{
    // コンフィグ画面（ユーザールビ辞書）
    // テキスト色（Color.White）／ GroupBox / Labelの色（Color.White）
    public partial class ConfigWindow : Form
    {
        /// <summary>
        /// Stored for the plugin's use; this class never reads it.
        /// </summary>
        public PluginFunction _pf;

        public ConfigWindow(PluginFunction pf)
        {
            _pf = pf;
            InitializeComponent();
        }

        // ■［キャンセル］ボタン処理
        private void button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        // ■［OK］ボタン処理
        private void button1_Click(object sender, EventArgs e)
        {
            // 編集中のセルを確定してから閉じる
            RubiDicGrid.EndEdit();
            // Through the currency manager of the "RubiDic" table, this pushes the current row
            // into the DataTable, so a caller reading RubiDicSet after OK sees the last edited
            // row.
            BindingContext[RubiDicSet, "RubiDic"].EndCurrentEdit();
            // Setting DialogResult closes a form shown with ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }
}
