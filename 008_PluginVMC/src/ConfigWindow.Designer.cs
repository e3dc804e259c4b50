using System;
using System.Windows.Forms;

namespace Plugin_VMC
{
    partial class ConfigWindow
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Windows フォーム デザイナーで生成されたコード
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public System.Windows.Forms.Label Version;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        public System.Windows.Forms.NumericUpDown VMCPort;
        private System.Windows.Forms.GroupBox groupVMC;
        public System.Windows.Forms.CheckBox vmcCal_VRe;
        public System.Windows.Forms.CheckBox vmcCal_MR;
        public System.Windows.Forms.CheckBox vmcCal_VR;
        private System.Windows.Forms.GroupBox groupBox51;
        private System.Windows.Forms.Label label176;
        public System.Windows.Forms.NumericUpDown VMCSendPort;
        private System.Windows.Forms.Label label174;
        private System.Windows.Forms.GroupBox groupBox65;
        public System.Windows.Forms.CheckBox vmcSendText2;
        public System.Windows.Forms.CheckBox vmcSendText1;
        private System.Windows.Forms.Label label177;
        private System.Windows.Forms.GroupBox groupBox53;
        private System.Windows.Forms.Label label178;
        public System.Windows.Forms.NumericUpDown VMCSendPort_YNC;
        private System.Windows.Forms.Label label179;
        private System.Windows.Forms.Button btVMCDisconnect;
        private System.Windows.Forms.Button btVMCConnect;
        public System.Windows.Forms.TextBox vmcCal_MRe_Cmd;
        public System.Windows.Forms.TextBox vmcCal_MR_Cmd;
        public System.Windows.Forms.TextBox vmcCal_VR_Cmd;
        public System.Windows.Forms.TextBox VMCSendIP;
        public System.Windows.Forms.TextBox VMCSendIP_YNC;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel StatusText;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.VMCPort = new System.Windows.Forms.NumericUpDown();
            this.groupVMC = new System.Windows.Forms.GroupBox();
            this.vmcCal_MRe_Cmd = new System.Windows.Forms.TextBox();
            this.vmcCal_VRe = new System.Windows.Forms.CheckBox();
            this.vmcCal_MR_Cmd = new System.Windows.Forms.TextBox();
            this.vmcCal_MR = new System.Windows.Forms.CheckBox();
            this.vmcCal_VR_Cmd = new System.Windows.Forms.TextBox();
            this.vmcCal_VR = new System.Windows.Forms.CheckBox();
            this.groupBox51 = new System.Windows.Forms.GroupBox();
            this.VMCSendIP = new System.Windows.Forms.TextBox();
            this.label176 = new System.Windows.Forms.Label();
            this.VMCSendPort = new System.Windows.Forms.NumericUpDown();
            this.label174 = new System.Windows.Forms.Label();
            this.groupBox65 = new System.Windows.Forms.GroupBox();
            this.vmcSendText2 = new System.Windows.Forms.CheckBox();
            this.vmcSendText1 = new System.Windows.Forms.CheckBox();
            this.label177 = new System.Windows.Forms.Label();
            this.groupBox53 = new System.Windows.Forms.GroupBox();
            this.VMCSendIP_YNC = new System.Windows.Forms.TextBox();
            this.label178 = new System.Windows.Forms.Label();
            this.VMCSendPort_YNC = new System.Windows.Forms.NumericUpDown();
            this.label179 = new System.Windows.Forms.Label();
            this.Version = new System.Windows.Forms.Label();
            this.btVMCDisconnect = new System.Windows.Forms.Button();
            this.btVMCConnect = new System.Windows.Forms.Button();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VMCPort)).BeginInit();
            this.groupVMC.SuspendLayout();
            this.groupBox51.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VMCSendPort)).BeginInit();
            this.groupBox65.SuspendLayout();
            this.groupBox53.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VMCSendPort_YNC)).BeginInit();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.ForeColor = System.Drawing.Color.White;
            this.button2.Location = new System.Drawing.Point(170, 587);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(118, 36);
            this.button2.TabIndex = 41;
            this.button2.Text = "Cancel";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.ForeColor = System.Drawing.Color.White;
            this.button1.Location = new System.Drawing.Point(24, 587);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(121, 36);
            this.button1.TabIndex = 40;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.groupBox1);
            this.flowLayoutPanel1.Controls.Add(this.groupVMC);
            this.flowLayoutPanel1.Controls.Add(this.groupBox65);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(351, 497);
            this.flowLayoutPanel1.TabIndex = 39;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.statusStrip1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.VMCPort);
            this.groupBox1.ForeColor = System.Drawing.Color.White;
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(313, 83);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "受信設定";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusText});
            this.statusStrip1.Location = new System.Drawing.Point(3, 58);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(307, 22);
            this.statusStrip1.TabIndex = 48;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // StatusText
            // 
            this.StatusText.BackColor = System.Drawing.Color.Aquamarine;
            this.StatusText.ForeColor = System.Drawing.Color.Black;
            this.StatusText.Name = "StatusText";
            this.StatusText.Size = new System.Drawing.Size(98, 17);
            this.StatusText.Text = "接続されていません";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(36, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "受信ポート";
            // 
            // VMCPort
            // 
            this.VMCPort.Location = new System.Drawing.Point(129, 27);
            this.VMCPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.VMCPort.Name = "VMCPort";
            this.VMCPort.Size = new System.Drawing.Size(101, 19);
            this.VMCPort.TabIndex = 10;
            this.VMCPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.VMCPort.Value = new decimal(new int[] {
            39538,
            0,
            0,
            0});
            // 
            // groupVMC
            // 
            this.groupVMC.Controls.Add(this.vmcCal_MRe_Cmd);
            this.groupVMC.Controls.Add(this.vmcCal_VRe);
            this.groupVMC.Controls.Add(this.vmcCal_MR_Cmd);
            this.groupVMC.Controls.Add(this.vmcCal_MR);
            this.groupVMC.Controls.Add(this.vmcCal_VR_Cmd);
            this.groupVMC.Controls.Add(this.vmcCal_VR);
            this.groupVMC.Controls.Add(this.groupBox51);
            this.groupVMC.ForeColor = System.Drawing.Color.White;
            this.groupVMC.Location = new System.Drawing.Point(3, 92);
            this.groupVMC.Name = "groupVMC";
            this.groupVMC.Size = new System.Drawing.Size(313, 326);
            this.groupVMC.TabIndex = 11;
            this.groupVMC.TabStop = false;
            this.groupVMC.Text = "VMCProtocol";
            // 
            // vmcCal_MRe_Cmd
            // 
            this.vmcCal_MRe_Cmd.Location = new System.Drawing.Point(44, 161);
            this.vmcCal_MRe_Cmd.Name = "vmcCal_MRe_Cmd";
            this.vmcCal_MRe_Cmd.Size = new System.Drawing.Size(199, 19);
            this.vmcCal_MRe_Cmd.TabIndex = 5;
            this.vmcCal_MRe_Cmd.Text = "MR床キャリブレーション開始";
            // 
            // vmcCal_VRe
            // 
            this.vmcCal_VRe.AutoSize = true;
            this.vmcCal_VRe.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vmcCal_VRe.Location = new System.Drawing.Point(25, 136);
            this.vmcCal_VRe.Name = "vmcCal_VRe";
            this.vmcCal_VRe.Size = new System.Drawing.Size(155, 16);
            this.vmcCal_VRe.TabIndex = 4;
            this.vmcCal_VRe.Text = "キャリブレーション[MR床](&U)";
            this.vmcCal_VRe.UseVisualStyleBackColor = true;
            // 
            // vmcCal_MR_Cmd
            // 
            this.vmcCal_MR_Cmd.Location = new System.Drawing.Point(44, 103);
            this.vmcCal_MR_Cmd.Name = "vmcCal_MR_Cmd";
            this.vmcCal_MR_Cmd.Size = new System.Drawing.Size(199, 19);
            this.vmcCal_MR_Cmd.TabIndex = 3;
            this.vmcCal_MR_Cmd.Text = "MRキャリブレーション開始";
            // 
            // vmcCal_MR
            // 
            this.vmcCal_MR.AutoSize = true;
            this.vmcCal_MR.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vmcCal_MR.Location = new System.Drawing.Point(25, 80);
            this.vmcCal_MR.Name = "vmcCal_MR";
            this.vmcCal_MR.Size = new System.Drawing.Size(144, 16);
            this.vmcCal_MR.TabIndex = 2;
            this.vmcCal_MR.Text = "キャリブレーション[MR](&M)";
            this.vmcCal_MR.UseVisualStyleBackColor = true;
            // 
            // vmcCal_VR_Cmd
            // 
            this.vmcCal_VR_Cmd.Location = new System.Drawing.Point(44, 52);
            this.vmcCal_VR_Cmd.Name = "vmcCal_VR_Cmd";
            this.vmcCal_VR_Cmd.Size = new System.Drawing.Size(199, 19);
            this.vmcCal_VR_Cmd.TabIndex = 1;
            this.vmcCal_VR_Cmd.Text = "VRキャリブレーション開始";
            // 
            // vmcCal_VR
            // 
            this.vmcCal_VR.AutoSize = true;
            this.vmcCal_VR.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vmcCal_VR.Location = new System.Drawing.Point(25, 26);
            this.vmcCal_VR.Name = "vmcCal_VR";
            this.vmcCal_VR.Size = new System.Drawing.Size(154, 16);
            this.vmcCal_VR.TabIndex = 0;
            this.vmcCal_VR.Text = "キャリブレーション[通常](&N) ";
            this.vmcCal_VR.UseVisualStyleBackColor = true;
            // 
            // groupBox51
            // 
            this.groupBox51.Controls.Add(this.VMCSendIP);
            this.groupBox51.Controls.Add(this.label176);
            this.groupBox51.Controls.Add(this.VMCSendPort);
            this.groupBox51.Controls.Add(this.label174);
            this.groupBox51.ForeColor = System.Drawing.Color.White;
            this.groupBox51.Location = new System.Drawing.Point(9, 200);
            this.groupBox51.Name = "groupBox51";
            this.groupBox51.Size = new System.Drawing.Size(279, 89);
            this.groupBox51.TabIndex = 6;
            this.groupBox51.TabStop = false;
            this.groupBox51.Text = "ばもきゃ 送信先(&C)";
            // 
            // VMCSendIP
            // 
            this.VMCSendIP.Location = new System.Drawing.Point(120, 20);
            this.VMCSendIP.Name = "VMCSendIP";
            this.VMCSendIP.Size = new System.Drawing.Size(148, 19);
            this.VMCSendIP.TabIndex = 1;
            this.VMCSendIP.Text = "127.0.0.1";
            // 
            // label176
            // 
            this.label176.AutoSize = true;
            this.label176.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label176.Location = new System.Drawing.Point(21, 23);
            this.label176.Name = "label176";
            this.label176.Size = new System.Drawing.Size(41, 12);
            this.label176.TabIndex = 0;
            this.label176.Text = "送信先";
            // 
            // VMCSendPort
            // 
            this.VMCSendPort.Location = new System.Drawing.Point(120, 53);
            this.VMCSendPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.VMCSendPort.Name = "VMCSendPort";
            this.VMCSendPort.Size = new System.Drawing.Size(148, 19);
            this.VMCSendPort.TabIndex = 3;
            this.VMCSendPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.VMCSendPort.Value = new decimal(new int[] {
            39539,
            0,
            0,
            0});
            // 
            // label174
            // 
            this.label174.AutoSize = true;
            this.label174.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label174.Location = new System.Drawing.Point(17, 52);
            this.label174.Name = "label174";
            this.label174.Size = new System.Drawing.Size(57, 12);
            this.label174.TabIndex = 2;
            this.label174.Text = "送信ポート";
            // 
            // groupBox65
            // 
            this.groupBox65.Controls.Add(this.vmcSendText2);
            this.groupBox65.Controls.Add(this.vmcSendText1);
            this.groupBox65.Controls.Add(this.label177);
            this.groupBox65.Controls.Add(this.groupBox53);
            this.groupBox65.ForeColor = System.Drawing.Color.White;
            this.groupBox65.Location = new System.Drawing.Point(3, 424);
            this.groupBox65.Name = "groupBox65";
            this.groupBox65.Size = new System.Drawing.Size(313, 236);
            this.groupBox65.TabIndex = 12;
            this.groupBox65.TabStop = false;
            this.groupBox65.Text = "YNCMessage";
            // 
            // vmcSendText2
            // 
            this.vmcSendText2.AutoSize = true;
            this.vmcSendText2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vmcSendText2.Location = new System.Drawing.Point(21, 62);
            this.vmcSendText2.Name = "vmcSendText2";
            this.vmcSendText2.Size = new System.Drawing.Size(137, 16);
            this.vmcSendText2.TabIndex = 1;
            this.vmcSendText2.Text = "翻訳送信(&Translation)";
            this.vmcSendText2.UseVisualStyleBackColor = true;
            // 
            // vmcSendText1
            // 
            this.vmcSendText1.AutoSize = true;
            this.vmcSendText1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vmcSendText1.Location = new System.Drawing.Point(21, 27);
            this.vmcSendText1.Name = "vmcSendText1";
            this.vmcSendText1.Size = new System.Drawing.Size(125, 16);
            this.vmcSendText1.TabIndex = 0;
            this.vmcSendText1.Text = "母国語送信(&Native)";
            this.vmcSendText1.UseVisualStyleBackColor = true;
            // 
            // label177
            // 
            this.label177.AutoSize = true;
            this.label177.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.label177.ForeColor = System.Drawing.Color.Black;
            this.label177.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label177.Location = new System.Drawing.Point(36, 98);
            this.label177.Name = "label177";
            this.label177.Size = new System.Drawing.Size(224, 24);
            this.label177.TabIndex = 2;
            this.label177.Text = "文字データ送信仕様：\r\n  /YNC/Text/(Native | Trans1～4) [String]\r\n";
            // 
            // groupBox53
            // 
            this.groupBox53.Controls.Add(this.VMCSendIP_YNC);
            this.groupBox53.Controls.Add(this.label178);
            this.groupBox53.Controls.Add(this.VMCSendPort_YNC);
            this.groupBox53.Controls.Add(this.label179);
            this.groupBox53.ForeColor = System.Drawing.Color.White;
            this.groupBox53.Location = new System.Drawing.Point(6, 141);
            this.groupBox53.Name = "groupBox53";
            this.groupBox53.Size = new System.Drawing.Size(279, 89);
            this.groupBox53.TabIndex = 3;
            this.groupBox53.TabStop = false;
            this.groupBox53.Text = "文字情報(YNC) 送信先(&Y)";
            // 
            // VMCSendIP_YNC
            // 
            this.VMCSendIP_YNC.Location = new System.Drawing.Point(120, 20);
            this.VMCSendIP_YNC.Name = "VMCSendIP_YNC";
            this.VMCSendIP_YNC.Size = new System.Drawing.Size(148, 19);
            this.VMCSendIP_YNC.TabIndex = 1;
            this.VMCSendIP_YNC.Text = "127.0.0.1";
            // 
            // label178
            // 
            this.label178.AutoSize = true;
            this.label178.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label178.Location = new System.Drawing.Point(21, 23);
            this.label178.Name = "label178";
            this.label178.Size = new System.Drawing.Size(41, 12);
            this.label178.TabIndex = 0;
            this.label178.Text = "送信先";
            // 
            // VMCSendPort_YNC
            // 
            this.VMCSendPort_YNC.Location = new System.Drawing.Point(120, 53);
            this.VMCSendPort_YNC.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.VMCSendPort_YNC.Name = "VMCSendPort_YNC";
            this.VMCSendPort_YNC.Size = new System.Drawing.Size(148, 19);
            this.VMCSendPort_YNC.TabIndex = 3;
            this.VMCSendPort_YNC.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.VMCSendPort_YNC.Value = new decimal(new int[] {
            39540,
            0,
            0,
            0});
            // 
            // label179
            // 
            this.label179.AutoSize = true;
            this.label179.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label179.Location = new System.Drawing.Point(17, 52);
            this.label179.Name = "label179";
            this.label179.Size = new System.Drawing.Size(57, 12);
            this.label179.TabIndex = 2;
            this.label179.Text = "送信ポート";
            // 
            // Version
            // 
            this.Version.AutoSize = true;
            this.Version.Font = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Version.ForeColor = System.Drawing.Color.White;
            this.Version.Location = new System.Drawing.Point(9, 507);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(87, 15);
            this.Version.TabIndex = 2;
            this.Version.Text = "Version 1.01";
            // 
            // btVMCDisconnect
            // 
            this.btVMCDisconnect.ForeColor = System.Drawing.Color.White;
            this.btVMCDisconnect.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btVMCDisconnect.Location = new System.Drawing.Point(170, 534);
            this.btVMCDisconnect.Name = "btVMCDisconnect";
            this.btVMCDisconnect.Size = new System.Drawing.Size(121, 32);
            this.btVMCDisconnect.TabIndex = 8;
            this.btVMCDisconnect.Text = "VMC離脱(&B)";
            this.btVMCDisconnect.UseVisualStyleBackColor = true;
            this.btVMCDisconnect.Click += new System.EventHandler(this.btVMCDisconnect_Click);
            // 
            // btVMCConnect
            // 
            this.btVMCConnect.ForeColor = System.Drawing.Color.White;
            this.btVMCConnect.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btVMCConnect.Location = new System.Drawing.Point(24, 534);
            this.btVMCConnect.Name = "btVMCConnect";
            this.btVMCConnect.Size = new System.Drawing.Size(121, 32);
            this.btVMCConnect.TabIndex = 13;
            this.btVMCConnect.Text = "VMC参加(&J)";
            this.btVMCConnect.UseVisualStyleBackColor = true;
            this.btVMCConnect.Click += new System.EventHandler(this.btVMCConnect_Click);
            // 
            // ConfigWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(49)))), ((int)(((byte)(49)))));
            this.ClientSize = new System.Drawing.Size(351, 635);
            this.Controls.Add(this.btVMCDisconnect);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.btVMCConnect);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ConfigWindow";
            this.Text = "設定";
            this.Load += new System.EventHandler(this.ConfigWindow_Load);
            this.Shown += new System.EventHandler(this.ConfigWindow_Shown);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VMCPort)).EndInit();
            this.groupVMC.ResumeLayout(false);
            this.groupVMC.PerformLayout();
            this.groupBox51.ResumeLayout(false);
            this.groupBox51.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VMCSendPort)).EndInit();
            this.groupBox65.ResumeLayout(false);
            this.groupBox65.PerformLayout();
            this.groupBox53.ResumeLayout(false);
            this.groupBox53.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VMCSendPort_YNC)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
