namespace Plugin_LyricAssist
{
    partial class Minovel_Caption
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.TTS_SpeakerDevice = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TimerOffset = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(140, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "スピーカー (Speaker Device)";
            // 
            // TTS_SpeakerDevice
            // 
            this.TTS_SpeakerDevice.FormattingEnabled = true;
            this.TTS_SpeakerDevice.Location = new System.Drawing.Point(14, 30);
            this.TTS_SpeakerDevice.Name = "TTS_SpeakerDevice";
            this.TTS_SpeakerDevice.Size = new System.Drawing.Size(270, 20);
            this.TTS_SpeakerDevice.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(12, 64);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(170, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "タイミング補正 (Timer Offset) [mSec]";
            // 
            // TimerOffset
            // 
            this.TimerOffset.Location = new System.Drawing.Point(14, 82);
            this.TimerOffset.Name = "TimerOffset";
            this.TimerOffset.Size = new System.Drawing.Size(120, 19);
            this.TimerOffset.TabIndex = 3;
            // 
            // Minovel_Caption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(49)))), ((int)(((byte)(49)))));
            this.ClientSize = new System.Drawing.Size(300, 120);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TTS_SpeakerDevice);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TimerOffset);
            this.Name = "Minovel_Caption";
            this.Text = "歌詞表示支援";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Minovel_Caption_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.ComboBox TTS_SpeakerDevice;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox TimerOffset;
    }
}
