/*
 * Settings dialog: OK and Cancel set DialogResult, while the connect and disconnect buttons start
 * or stop the vmc receiver on the VMCPort value, route incoming OSC messages to VMCOnMessage and
 * show the outcome in StatusText.
 */
using System;
using System.Windows.Forms;
using VMC_Websocket_OBS;

namespace Plugin_VMC
{
	public partial class ConfigWindow : Form
	{
		public PluginFunction _pf;
		private int old_calibration_state;

		/// <summary>
		/// VMC送受信プロトコル
		/// </summary>
		public VMC vmc = new VMC();
		/// <summary>
		/// VaNiiMenu連動　VMCプロトコル送信
		/// </summary>
		public VMC VaNiiMenuSocket = new VMC();
		public ConfigWindow()
		{
			InitializeComponent();
		}

		private void button2_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void button1_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void ConfigWindow_Shown(object sender, EventArgs e)
		{

		}

		private void ConfigWindow_Load(object sender, EventArgs e)
		{

		}

		/// <summary>
		///  受信メッセージ調査
		/// </summary>
		/// <param name="message"></param>
		private void VMCOnMessage(Rug.Osc.OscMessage message)
		{
			if (message.Address == "/VMC/Ext/OK")
			{
				if (message.Count >= 3)
				{
					// Index 1 is cast only when it holds an int, so other argument types are
					// ignored rather than throwing.
					if (message[1] is int)
					{
						int calibration_state = (int)message[1];

						switch (old_calibration_state)
						{
							default:
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// VMCプロトコル接続
		/// </summary>
		public void btVMCConnect_Click(object sender, EventArgs e)
		{
			vmc.OnMessage = VMCOnMessage;
			try
			{
				// Any exception from Stop is ignored, so it never prevents the Start below.
				vmc.Stop();
			}
			catch { }

			try
			{
				// VMCPort is limited to 0–65535, so this decimal-to-int cast cannot overflow.
				vmc.Start((int)VMCPort.Value);
				StatusText.Text = "接続しました (Connected)";
			}
			catch (Exception)
			{
				StatusText.Text = "接続できませんでした (Connection failed)";
			}
		}
		/// <summary>
		/// VMCプロトコルバイバイ
		/// </summary>
		public void btVMCDisconnect_Click(object sender, EventArgs e)
		{
			try
			{
				// StatusText changes only when Stop returns normally; on an exception the previous
				// text stays.
				vmc.Stop();
				StatusText.Text = "切断しました (Disconnected)";
			}
			catch { }
		}
	}
}
