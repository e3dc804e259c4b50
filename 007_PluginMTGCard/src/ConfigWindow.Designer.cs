namespace Plugin_MTGCard
{
    partial class ConfigWindow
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
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.Version = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SelectDictionary1 = new System.Windows.Forms.Button();
            this.CardDicName = new System.Windows.Forms.TextBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.ShowImageWindow = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.SearchLanguage = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SelectOBSDir = new System.Windows.Forms.Button();
            this.CacheDir = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.RemainTimer = new System.Windows.Forms.TextBox();
            this.ClearMode_Time = new System.Windows.Forms.RadioButton();
            this.ClearMode_Clear = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.ForeColor = System.Drawing.Color.White;
            this.button2.Location = new System.Drawing.Point(158, 532);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(102, 34);
            this.button2.TabIndex = 41;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(37, 532);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(94, 36);
            this.button1.TabIndex = 40;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.groupBox1);
            this.flowLayoutPanel1.Controls.Add(this.groupBox2);
            this.flowLayoutPanel1.Controls.Add(this.ShowImageWindow);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(300, 495);
            this.flowLayoutPanel1.TabIndex = 39;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Version.ForeColor = System.Drawing.Color.White;
            this.Version.Location = new System.Drawing.Point(12, 498);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(87, 15);
            this.Version.TabIndex = 2;
            this.Version.Text = "Version 1.01";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.SelectDictionary1);
            this.groupBox1.Controls.Add(this.CardDicName);
            this.groupBox1.ForeColor = System.Drawing.Color.White;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(285, 133);
            this.groupBox1.TabIndex = 46;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "カード特定辞書(Card Dictionary)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(184, 46);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 12);
            this.label1.TabIndex = 47;
            this.label1.Text = "UTF-8";
            // 
            // SelectDictionary1
            // 
            this.SelectDictionary1.Location = new System.Drawing.Point(229, 43);
            this.SelectDictionary1.Name = "SelectDictionary1";
            this.SelectDictionary1.Size = new System.Drawing.Size(45, 19);
            this.SelectDictionary1.TabIndex = 44;
            this.SelectDictionary1.Text = "…";
            this.SelectDictionary1.UseVisualStyleBackColor = true;
            this.SelectDictionary1.Click += new System.EventHandler(this.SelectDictionary1_Click);
            // 
            // CardDicName
            // 
            this.CardDicName.Location = new System.Drawing.Point(17, 18);
            this.CardDicName.Name = "CardDicName";
            this.CardDicName.Size = new System.Drawing.Size(257, 19);
            this.CardDicName.TabIndex = 43;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "csv";
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Filter = "辞書データ(*.csv)|*.csv";
            // 
            // ShowImageWindow
            // 
            this.ShowImageWindow.ForeColor = System.Drawing.Color.White;
            this.ShowImageWindow.Location = new System.Drawing.Point(3, 456);
            this.ShowImageWindow.Name = "ShowImageWindow";
            this.ShowImageWindow.Size = new System.Drawing.Size(285, 31);
            this.ShowImageWindow.TabIndex = 42;
            this.ShowImageWindow.Text = "カード画面 (Card Image)";
            this.ShowImageWindow.UseVisualStyleBackColor = true;
            this.ShowImageWindow.Click += new System.EventHandler(this.ShowImageWindow_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 72);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(149, 36);
            this.label2.TabIndex = 48;
            this.label2.Text = "【フォーマット(Format）】\r\n　認識結果,カード名\r\n　（Recognition, Card Query）";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox3);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.SelectOBSDir);
            this.groupBox2.Controls.Add(this.CacheDir);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.SearchLanguage);
            this.groupBox2.ForeColor = System.Drawing.Color.White;
            this.groupBox2.Location = new System.Drawing.Point(3, 142);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(285, 308);
            this.groupBox2.TabIndex = 47;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "オプション";
            // 
            // SearchLanguage
            // 
            this.SearchLanguage.Location = new System.Drawing.Point(17, 53);
            this.SearchLanguage.Name = "SearchLanguage";
            this.SearchLanguage.Size = new System.Drawing.Size(257, 19);
            this.SearchLanguage.TabIndex = 43;
            this.SearchLanguage.Text = "japanese";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 12);
            this.label3.TabIndex = 49;
            this.label3.Text = "検索言語 (Language)";
            // 
            // SelectOBSDir
            // 
            this.SelectOBSDir.Location = new System.Drawing.Point(204, 139);
            this.SelectOBSDir.Name = "SelectOBSDir";
            this.SelectOBSDir.Size = new System.Drawing.Size(71, 27);
            this.SelectOBSDir.TabIndex = 51;
            this.SelectOBSDir.Text = "…";
            this.SelectOBSDir.UseVisualStyleBackColor = true;
            this.SelectOBSDir.Click += new System.EventHandler(this.SelectOBSDir_Click_1);
            // 
            // CacheDir
            // 
            this.CacheDir.Location = new System.Drawing.Point(18, 114);
            this.CacheDir.Name = "CacheDir";
            this.CacheDir.Size = new System.Drawing.Size(257, 19);
            this.CacheDir.TabIndex = 50;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 91);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(182, 12);
            this.label4.TabIndex = 52;
            this.label4.Text = "キャッシュフォルダ (Cache  Directory)";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.RemainTimer);
            this.groupBox3.Controls.Add(this.ClearMode_Time);
            this.groupBox3.Controls.Add(this.ClearMode_Clear);
            this.groupBox3.ForeColor = System.Drawing.Color.White;
            this.groupBox3.Location = new System.Drawing.Point(17, 182);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(257, 110);
            this.groupBox3.TabIndex = 53;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "いつまで出す？(Clear Timimg)";
            // 
            // RemainTimer
            // 
            this.RemainTimer.Location = new System.Drawing.Point(28, 74);
            this.RemainTimer.Name = "RemainTimer";
            this.RemainTimer.Size = new System.Drawing.Size(83, 19);
            this.RemainTimer.TabIndex = 51;
            this.RemainTimer.Text = "10";
            // 
            // ClearMode_Time
            // 
            this.ClearMode_Time.AutoSize = true;
            this.ClearMode_Time.Checked = true;
            this.ClearMode_Time.Location = new System.Drawing.Point(12, 49);
            this.ClearMode_Time.Name = "ClearMode_Time";
            this.ClearMode_Time.Size = new System.Drawing.Size(208, 16);
            this.ClearMode_Time.TabIndex = 1;
            this.ClearMode_Time.TabStop = true;
            this.ClearMode_Time.Text = "文確定後、時間経過で消す(by Time)";
            this.ClearMode_Time.UseVisualStyleBackColor = true;
            // 
            // ClearMode_Clear
            // 
            this.ClearMode_Clear.AutoSize = true;
            this.ClearMode_Clear.Location = new System.Drawing.Point(12, 24);
            this.ClearMode_Clear.Name = "ClearMode_Clear";
            this.ClearMode_Clear.Size = new System.Drawing.Size(118, 16);
            this.ClearMode_Clear.TabIndex = 0;
            this.ClearMode_Clear.TabStop = true;
            this.ClearMode_Clear.Text = "消さない(Not clear)";
            this.ClearMode_Clear.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(127, 77);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(44, 12);
            this.label5.TabIndex = 52;
            this.label5.Text = "秒(Sec)";
            // 
            // ConfigWindow
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(49)))), ((int)(((byte)(49)))));
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(300, 580);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.Version);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ConfigWindow";
            this.Text = "設定";
            this.Shown += new System.EventHandler(this.ConfigWindow_Shown);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public System.Windows.Forms.Label Version;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button SelectDictionary1;
        public System.Windows.Forms.TextBox CardDicName;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button ShowImageWindow;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
        public System.Windows.Forms.TextBox SearchLanguage;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button SelectOBSDir;
        public System.Windows.Forms.TextBox CacheDir;
        private System.Windows.Forms.GroupBox groupBox3;
        public System.Windows.Forms.TextBox RemainTimer;
        public System.Windows.Forms.RadioButton ClearMode_Time;
        public System.Windows.Forms.RadioButton ClearMode_Clear;
        private System.Windows.Forms.Label label5;
    }
}
