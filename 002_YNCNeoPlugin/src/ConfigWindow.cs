/*
 * Settings dialog with two text boxes for dictionary names; the OK and Cancel handlers only set
 * DialogResult, which closes the form when it is shown with ShowDialog.
 */
using System;
using System.Windows.Forms;

namespace YNC_NeoPlugin
{
    // コンフィグ画面
    // テキスト色（Color.White）／ GroupBox / Labelの色（Color.White）
    public partial class ConfigWindow : Form
    {
        public ConfigWindow()
        {
            // Builds the controls, so the public Dictionary1Name, Dictionary2Name and Version
            // fields are null until this runs.
            InitializeComponent();              // 初期化
        }

        // ■［キャンセル］ボタン処理
        private void button2_Click(object sender, EventArgs e)
        {
            // The designer already gives this button DialogResult.Cancel and makes it the form's
            // CancelButton, so Esc closes the form the same way.
            DialogResult = DialogResult.Cancel;
        }

        // ■［OK］ボタン処理
        private void button1_Click(object sender, EventArgs e)
        {
            // Nothing is checked or saved here; the caller reads the text boxes after ShowDialog
            // returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
