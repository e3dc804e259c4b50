namespace OBSFilePlugin
{
    partial class ConfigWindow : global::System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            button2 = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            groupBox3 = new System.Windows.Forms.GroupBox();
            label8 = new System.Windows.Forms.Label();
            BouyomiDelay = new System.Windows.Forms.NumericUpDown();
            label7 = new System.Windows.Forms.Label();
            BouyomiTone = new System.Windows.Forms.NumericUpDown();
            label6 = new System.Windows.Forms.Label();
            BouyomiSpeed = new System.Windows.Forms.NumericUpDown();
            label5 = new System.Windows.Forms.Label();
            BouyomiVolume = new System.Windows.Forms.NumericUpDown();
            label4 = new System.Windows.Forms.Label();
            BouyomiID = new System.Windows.Forms.NumericUpDown();
            label3 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            BouyoumiMethod = new System.Windows.Forms.ComboBox();
            BouyomiPort = new System.Windows.Forms.NumericUpDown();
            label2 = new System.Windows.Forms.Label();
            TTS_SpeakMode = new System.Windows.Forms.ComboBox();
            Version = new System.Windows.Forms.Label();
            flowLayoutPanel1.SuspendLayout();
            groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)BouyomiDelay).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiTone).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiSpeed).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiVolume).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiID).BeginInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiPort).BeginInit();
            SuspendLayout();
            // 
            // button2
            // 
            button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            button2.ForeColor = System.Drawing.Color.White;
            button2.Location = new System.Drawing.Point(188, 565);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(102, 36);
            button2.TabIndex = 41;
            button2.Text = "Cancel";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // button1
            // 
            button1.ForeColor = System.Drawing.Color.White;
            button1.Location = new System.Drawing.Point(43, 565);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(94, 36);
            button1.TabIndex = 40;
            button1.Text = "OK";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // flowLayoutPanel1
            // 
            flowLayoutPanel1.AutoScroll = true;
            flowLayoutPanel1.Controls.Add(groupBox3);
            flowLayoutPanel1.Controls.Add(Version);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(347, 550);
            flowLayoutPanel1.TabIndex = 39;
            flowLayoutPanel1.WrapContents = false;
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label8);
            groupBox3.Controls.Add(BouyomiDelay);
            groupBox3.Controls.Add(label7);
            groupBox3.Controls.Add(BouyomiTone);
            groupBox3.Controls.Add(label6);
            groupBox3.Controls.Add(BouyomiSpeed);
            groupBox3.Controls.Add(label5);
            groupBox3.Controls.Add(BouyomiVolume);
            groupBox3.Controls.Add(label4);
            groupBox3.Controls.Add(BouyomiID);
            groupBox3.Controls.Add(label3);
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(BouyoumiMethod);
            groupBox3.Controls.Add(BouyomiPort);
            groupBox3.Controls.Add(label2);
            groupBox3.Controls.Add(TTS_SpeakMode);
            groupBox3.ForeColor = System.Drawing.Color.White;
            groupBox3.Location = new System.Drawing.Point(3, 3);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(332, 515);
            groupBox3.TabIndex = 3;
            groupBox3.TabStop = false;
            groupBox3.Text = "書き出し先 (Output Directory)";
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new System.Drawing.Point(16, 418);
            label8.Name = "label8";
            label8.Size = new System.Drawing.Size(121, 12);
            label8.TabIndex = 53;
            label8.Text = "ディレイ(Delay)　[mSec]";
            // 
            // BouyomiDelay
            // 
            BouyomiDelay.Location = new System.Drawing.Point(18, 442);
            BouyomiDelay.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            BouyomiDelay.Name = "BouyomiDelay";
            BouyomiDelay.Size = new System.Drawing.Size(96, 19);
            BouyomiDelay.TabIndex = 52;
            BouyomiDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(16, 358);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(65, 12);
            label7.TabIndex = 51;
            label7.Text = "トーン(Tone)";
            // 
            // BouyomiTone
            // 
            BouyomiTone.Location = new System.Drawing.Point(18, 382);
            BouyomiTone.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
            BouyomiTone.Name = "BouyomiTone";
            BouyomiTone.Size = new System.Drawing.Size(96, 19);
            BouyomiTone.TabIndex = 50;
            BouyomiTone.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            BouyomiTone.Value = new decimal(new int[] { 1, 0, 0, int.MinValue });
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(16, 303);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(68, 12);
            label6.TabIndex = 49;
            label6.Text = "話速(Speed)";
            // 
            // BouyomiSpeed
            // 
            BouyomiSpeed.Location = new System.Drawing.Point(18, 327);
            BouyomiSpeed.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
            BouyomiSpeed.Name = "BouyomiSpeed";
            BouyomiSpeed.Size = new System.Drawing.Size(96, 19);
            BouyomiSpeed.TabIndex = 48;
            BouyomiSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            BouyomiSpeed.Value = new decimal(new int[] { 1, 0, 0, int.MinValue });
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(16, 251);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(75, 12);
            label5.TabIndex = 47;
            label5.Text = "音量(Volume)";
            // 
            // BouyomiVolume
            // 
            BouyomiVolume.Location = new System.Drawing.Point(18, 275);
            BouyomiVolume.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
            BouyomiVolume.Name = "BouyomiVolume";
            BouyomiVolume.Size = new System.Drawing.Size(96, 19);
            BouyomiVolume.TabIndex = 46;
            BouyomiVolume.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            BouyomiVolume.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(16, 191);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(96, 12);
            label4.TabIndex = 45;
            label4.Text = "音声ID (Voice ID)";
            // 
            // BouyomiID
            // 
            BouyomiID.Location = new System.Drawing.Point(18, 215);
            BouyomiID.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            BouyomiID.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
            BouyomiID.Name = "BouyomiID";
            BouyomiID.Size = new System.Drawing.Size(96, 19);
            BouyomiID.TabIndex = 44;
            BouyomiID.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(16, 134);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(86, 12);
            label3.TabIndex = 43;
            label3.Text = "通信ポート(Port)";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(16, 81);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(163, 12);
            label1.TabIndex = 42;
            label1.Text = "通信方式 (Connection Method)";
            // 
            // BouyoumiMethod
            // 
            BouyoumiMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            BouyoumiMethod.FormattingEnabled = true;
            BouyoumiMethod.Items.AddRange(new object[] { "Socket通信(TCP/IP)", "HTTP通信" });
            BouyoumiMethod.Location = new System.Drawing.Point(18, 99);
            BouyoumiMethod.Name = "BouyoumiMethod";
            BouyoumiMethod.Size = new System.Drawing.Size(269, 20);
            BouyoumiMethod.TabIndex = 41;
            BouyoumiMethod.SelectedIndexChanged += BouyoumiMethod_SelectedIndexChanged;
            // 
            // BouyomiPort
            // 
            BouyomiPort.Location = new System.Drawing.Point(18, 158);
            BouyomiPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            BouyomiPort.Name = "BouyomiPort";
            BouyomiPort.Size = new System.Drawing.Size(96, 19);
            BouyomiPort.TabIndex = 40;
            BouyomiPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            BouyomiPort.Value = new decimal(new int[] { 50001, 0, 0, 0 });
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(16, 28);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(158, 12);
            label2.TabIndex = 39;
            label2.Text = "読み上げる内容 (Speak about)";
            // 
            // TTS_SpeakMode
            // 
            TTS_SpeakMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            TTS_SpeakMode.FormattingEnabled = true;
            TTS_SpeakMode.ItemHeight = 12;
            TTS_SpeakMode.Items.AddRange(new object[] { "0 - 母国語(Native)", "1 - 翻訳1(Translation1)", "2 - 翻訳2(Translation2)", "3 - 翻訳3(Translation3)", "4 - 翻訳4(Translation4)" });
            TTS_SpeakMode.Location = new System.Drawing.Point(18, 49);
            TTS_SpeakMode.Name = "TTS_SpeakMode";
            TTS_SpeakMode.Size = new System.Drawing.Size(269, 20);
            TTS_SpeakMode.TabIndex = 38;
            // 
            // Version
            // 
            Version.AutoSize = true;
            Version.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 128);
            Version.ForeColor = System.Drawing.Color.White;
            Version.Location = new System.Drawing.Point(3, 521);
            Version.Name = "Version";
            Version.Size = new System.Drawing.Size(87, 15);
            Version.TabIndex = 2;
            Version.Text = "Version 1.01";
            // 
            // ConfigWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(49, 49, 49);
            ClientSize = new System.Drawing.Size(347, 613);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(flowLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Name = "ConfigWindow";
            Text = "設定";
            Shown += ConfigWindow_Shown;
            flowLayoutPanel1.ResumeLayout(false);
            flowLayoutPanel1.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)BouyomiDelay).EndInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiTone).EndInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiSpeed).EndInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiVolume).EndInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiID).EndInit();
            ((System.ComponentModel.ISupportInitialize)BouyomiPort).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public System.Windows.Forms.Label Version;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.ComboBox TTS_SpeakMode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.NumericUpDown BouyomiPort;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.NumericUpDown BouyomiID;
        private System.Windows.Forms.Label label5;
        public System.Windows.Forms.NumericUpDown BouyomiVolume;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.NumericUpDown BouyomiSpeed;
        private System.Windows.Forms.Label label7;
        public System.Windows.Forms.NumericUpDown BouyomiTone;
        private System.Windows.Forms.Label label8;
        public System.Windows.Forms.NumericUpDown BouyomiDelay;
        public System.Windows.Forms.ComboBox BouyoumiMethod;
    }
}
