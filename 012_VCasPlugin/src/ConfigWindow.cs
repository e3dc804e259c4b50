/*
 * Dialog for subtitle output settings: sending to VaNiiGrass with a chosen language slot, and
 * VaNiiMenu's mode, local port and destination address. Its controls are public, so the caller
 * fills and reads them directly around showing the form, while OK and Cancel only set
 * DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VCasPlugin
{
	public class ConfigWindow : Form
	{
		public PluginFunction _pf;

		public Dictionary<string, string> OBS_sourceList = new Dictionary<string, string>();

		public Dictionary<string, string> OBS_ResourceList = new Dictionary<string, string>();

		public Dictionary<string, string> OBS_ItemList = new Dictionary<string, string>();

		private IContainer components;

		private Button button2;

		private Button button1;

		private FlowLayoutPanel flowLayoutPanel1;

		public Label Version;

		private GroupBox groupBox22;

		public ComboBox VaNiiGrassSendMode;

		public CheckBox UseVaNiiGrass;

		private GroupBox groupBox93;

		public NumericUpDown VaNiiMenu_Localport;

		private Label label309;

		public ComboBox SpeakMode_VaNiiMenu;

		private GroupBox groupBox94;

		private Label label310;

		public NumericUpDown VaNiiMenu_port;

		private Label label311;

		public CheckBox SendToVaniiMenu;

		public TextBox VaNiiMenu_IP;

		public ConfigWindow()
		{
			this.InitializeComponent();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		}

		/// <summary>
		/// On a modally shown form, setting DialogResult closes it and returns OK to the caller.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			base.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void ConfigWindow_Shown(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Both combo boxes get slots 0 to 4 but no selection, so SelectedIndex stays -1 until the
		/// caller sets it; the port spinners allow 0 to 65535.
		/// </summary>
		private void InitializeComponent()
		{
			this.button2 = new Button();
			this.button1 = new Button();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this.Version = new Label();
			this.groupBox22 = new GroupBox();
			this.VaNiiGrassSendMode = new ComboBox();
			this.UseVaNiiGrass = new CheckBox();
			this.groupBox93 = new GroupBox();
			this.VaNiiMenu_Localport = new NumericUpDown();
			this.label309 = new Label();
			this.SpeakMode_VaNiiMenu = new ComboBox();
			this.groupBox94 = new GroupBox();
			this.VaNiiMenu_IP = new TextBox();
			this.label310 = new Label();
			this.VaNiiMenu_port = new NumericUpDown();
			this.label311 = new Label();
			this.SendToVaniiMenu = new CheckBox();
			this.flowLayoutPanel1.SuspendLayout();
			this.groupBox22.SuspendLayout();
			this.groupBox93.SuspendLayout();
			this.VaNiiMenu_Localport.BeginInit();
			this.groupBox94.SuspendLayout();
			this.VaNiiMenu_port.BeginInit();
			base.SuspendLayout();
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.ForeColor = Color.White;
			this.button2.Location = new Point(198, 471);
			this.button2.Name = "button2";
			this.button2.Size = new Size(102, 36);
			this.button2.TabIndex = 41;
			this.button2.Text = "Cancel";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += this.button2_Click;
			this.button1.ForeColor = Color.White;
			this.button1.Location = new Point(55, 471);
			this.button1.Name = "button1";
			this.button1.Size = new Size(94, 36);
			this.button1.TabIndex = 40;
			this.button1.Text = "OK";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += this.button1_Click;
			this.flowLayoutPanel1.AutoScroll = true;
			this.flowLayoutPanel1.Controls.Add(this.groupBox22);
			this.flowLayoutPanel1.Controls.Add(this.groupBox93);
			this.flowLayoutPanel1.Dock = DockStyle.Top;
			this.flowLayoutPanel1.FlowDirection = FlowDirection.TopDown;
			this.flowLayoutPanel1.ForeColor = Color.White;
			this.flowLayoutPanel1.Location = new Point(0, 0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new Size(377, 418);
			this.flowLayoutPanel1.TabIndex = 39;
			this.flowLayoutPanel1.WrapContents = false;
			this.Version.AutoSize = true;
			this.Version.Font = new Font("MS UI Gothic", 11.25f, FontStyle.Regular, GraphicsUnit.Point, 128);
			this.Version.ForeColor = Color.White;
			this.Version.Location = new Point(18, 435);
			this.Version.Name = "Version";
			this.Version.Size = new Size(87, 15);
			this.Version.TabIndex = 2;
			this.Version.Text = "Version 1.01";
			this.groupBox22.Controls.Add(this.VaNiiGrassSendMode);
			this.groupBox22.Controls.Add(this.UseVaNiiGrass);
			this.groupBox22.ForeColor = Color.White;
			this.groupBox22.Location = new Point(3, 3);
			this.groupBox22.Name = "groupBox22";
			this.groupBox22.Size = new Size(360, 119);
			this.groupBox22.TabIndex = 1;
			this.groupBox22.TabStop = false;
			this.groupBox22.Text = "VaNiiGrass(&V)";
			this.VaNiiGrassSendMode.DropDownStyle = ComboBoxStyle.DropDownList;
			this.VaNiiGrassSendMode.FormattingEnabled = true;
			this.VaNiiGrassSendMode.Items.AddRange(new object[5] { "0 - 母国語(Native)", "1 - 翻訳1(Translation1)", "2 - 翻訳2(Translation2)", "3 - 翻訳3(Translation3)", "4 - 翻訳4(Translation4)" });
			this.VaNiiGrassSendMode.Location = new Point(52, 66);
			this.VaNiiGrassSendMode.Name = "VaNiiGrassSendMode";
			this.VaNiiGrassSendMode.Size = new Size(232, 20);
			this.VaNiiGrassSendMode.TabIndex = 2;
			this.UseVaNiiGrass.AutoSize = true;
			this.UseVaNiiGrass.ImeMode = ImeMode.NoControl;
			this.UseVaNiiGrass.Location = new Point(22, 28);
			this.UseVaNiiGrass.Name = "UseVaNiiGrass";
			this.UseVaNiiGrass.Size = new Size(160, 16);
			this.UseVaNiiGrass.TabIndex = 0;
			this.UseVaNiiGrass.Text = "VaNiiGrassに字幕を送る(&S)";
			this.UseVaNiiGrass.UseVisualStyleBackColor = true;
			this.groupBox93.Controls.Add(this.VaNiiMenu_Localport);
			this.groupBox93.Controls.Add(this.label309);
			this.groupBox93.Controls.Add(this.SpeakMode_VaNiiMenu);
			this.groupBox93.Controls.Add(this.groupBox94);
			this.groupBox93.Controls.Add(this.SendToVaniiMenu);
			this.groupBox93.ForeColor = Color.White;
			this.groupBox93.Location = new Point(3, 128);
			this.groupBox93.Name = "groupBox93";
			this.groupBox93.Size = new Size(360, 253);
			this.groupBox93.TabIndex = 10;
			this.groupBox93.TabStop = false;
			this.groupBox93.Text = "VaNiiMenu";
			this.VaNiiMenu_Localport.Location = new Point(183, 106);
			this.VaNiiMenu_Localport.Maximum = new decimal(new int[4] { 65535, 0, 0, 0 });
			this.VaNiiMenu_Localport.Name = "VaNiiMenu_Localport";
			this.VaNiiMenu_Localport.Size = new Size(101, 19);
			this.VaNiiMenu_Localport.TabIndex = 13;
			this.VaNiiMenu_Localport.TextAlign = HorizontalAlignment.Center;
			this.VaNiiMenu_Localport.Value = new decimal(new int[4] { 39539, 0, 0, 0 });
			this.label309.AutoSize = true;
			this.label309.ImeMode = ImeMode.NoControl;
			this.label309.Location = new Point(50, 108);
			this.label309.Name = "label309";
			this.label309.Size = new Size(33, 12);
			this.label309.TabIndex = 12;
			this.label309.Text = "ポート";
			this.SpeakMode_VaNiiMenu.DropDownStyle = ComboBoxStyle.DropDownList;
			this.SpeakMode_VaNiiMenu.FormattingEnabled = true;
			this.SpeakMode_VaNiiMenu.Items.AddRange(new object[5] { "0 - 母国語(Native)", "1 - 翻訳1(Translation1)", "2 - 翻訳2(Translation2)", "3 - 翻訳3(Translation3)", "4 - 翻訳4(Translation4)" });
			this.SpeakMode_VaNiiMenu.Location = new Point(52, 62);
			this.SpeakMode_VaNiiMenu.Name = "SpeakMode_VaNiiMenu";
			this.SpeakMode_VaNiiMenu.Size = new Size(232, 20);
			this.SpeakMode_VaNiiMenu.TabIndex = 3;
			this.groupBox94.Controls.Add(this.VaNiiMenu_IP);
			this.groupBox94.Controls.Add(this.label310);
			this.groupBox94.Controls.Add(this.VaNiiMenu_port);
			this.groupBox94.Controls.Add(this.label311);
			this.groupBox94.ForeColor = Color.White;
			this.groupBox94.Location = new Point(18, 148);
			this.groupBox94.Name = "groupBox94";
			this.groupBox94.Size = new Size(317, 89);
			this.groupBox94.TabIndex = 3;
			this.groupBox94.TabStop = false;
			this.groupBox94.Text = "VaNiiMenu送信先(&M)";
			this.VaNiiMenu_IP.Location = new Point(154, 23);
			this.VaNiiMenu_IP.Name = "VaNiiMenu_IP";
			this.VaNiiMenu_IP.Size = new Size(148, 19);
			this.VaNiiMenu_IP.TabIndex = 1;
			this.VaNiiMenu_IP.Text = "127.0.0.1";
			this.label310.AutoSize = true;
			this.label310.ImeMode = ImeMode.NoControl;
			this.label310.Location = new Point(26, 26);
			this.label310.Name = "label310";
			this.label310.Size = new Size(41, 12);
			this.label310.TabIndex = 0;
			this.label310.Text = "送信先";
			this.VaNiiMenu_port.Location = new Point(154, 56);
			this.VaNiiMenu_port.Maximum = new decimal(new int[4] { 65535, 0, 0, 0 });
			this.VaNiiMenu_port.Name = "VaNiiMenu_port";
			this.VaNiiMenu_port.Size = new Size(148, 19);
			this.VaNiiMenu_port.TabIndex = 3;
			this.VaNiiMenu_port.TextAlign = HorizontalAlignment.Center;
			this.VaNiiMenu_port.Value = new decimal(new int[4] { 39972, 0, 0, 0 });
			this.label311.AutoSize = true;
			this.label311.ImeMode = ImeMode.NoControl;
			this.label311.Location = new Point(26, 58);
			this.label311.Name = "label311";
			this.label311.Size = new Size(57, 12);
			this.label311.TabIndex = 2;
			this.label311.Text = "送信ポート";
			this.SendToVaniiMenu.AutoSize = true;
			this.SendToVaniiMenu.ImeMode = ImeMode.NoControl;
			this.SendToVaniiMenu.Location = new Point(18, 26);
			this.SendToVaniiMenu.Name = "SendToVaniiMenu";
			this.SendToVaniiMenu.Size = new Size(100, 16);
			this.SendToVaniiMenu.TabIndex = 2;
			this.SendToVaniiMenu.Text = "字幕に送信する";
			this.SendToVaniiMenu.UseVisualStyleBackColor = true;
			base.AcceptButton = this.button1;
			base.AutoScaleDimensions = new SizeF(6f, 12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(49, 49, 49);
			base.CancelButton = this.button2;
			base.ClientSize = new Size(377, 520);
			base.Controls.Add(this.button2);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.flowLayoutPanel1);
			base.Controls.Add(this.Version);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Name = "ConfigWindow";
			this.Text = "設定";
			base.Shown += this.ConfigWindow_Shown;
			this.flowLayoutPanel1.ResumeLayout(false);
			this.groupBox22.ResumeLayout(false);
			this.groupBox22.PerformLayout();
			this.groupBox93.ResumeLayout(false);
			this.groupBox93.PerformLayout();
			this.VaNiiMenu_Localport.EndInit();
			this.groupBox94.ResumeLayout(false);
			this.groupBox94.PerformLayout();
			this.VaNiiMenu_port.EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
