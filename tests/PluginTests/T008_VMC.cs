/*
 * Exercises the VMC plugin through its host-facing calls. It checks four things: dialog settings
 * survive terminate and reload, enabling opens a listener on the receive port that disabling
 * closes, calibration phrases in captions send ready and exec OSC messages to the VMC peer, and
 * caption text reaches the text peer only when its boxes are checked. Each test builds a settings
 * dictionary with Config, loads and connects a plugin in a fresh temporary folder through Enabled,
 * and feeds it captions built by Update. It reads what the plugin sends with an OscListener bound
 * to the peer's port.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Plugin_VMC;
using Rug.Osc;
using Xunit;

namespace PluginTests
{
    public class T008_VMC
    {
        /// <summary>
        /// Wraps the shared loader with this plugin's assembly name; dir becomes the plugin's
        /// folder and config is passed through unchanged.
        /// </summary>
        static PluginFunction Load(string dir, object config = null) => TestSupport.Load<PluginFunction>(dir, "Plugin_VMC", config);

        /// <summary>
        /// Reads a non-public instance field by reflection. A misspelt name makes GetField return
        /// null, so the call throws NullReferenceException, and a wrong T throws
        /// InvalidCastException.
        /// </summary>
        static T Private<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Keys match the ConfigWindow control names. receive is the port the plugin listens on,
        /// vmc the VMC peer's port and ync the text peer's port, both on loopback. native and trans
        /// drive vmcSendText1 and vmcSendText2, VR and MR calibration are on, and vmcCal_VRe is off
        /// until a test turns it on.
        /// </summary>
        static Dictionary<string, object> Config(int receive, int vmc, int ync, bool native = false, bool trans = false) => new Dictionary<string, object>
        {
            ["VMCSendIP"] = "127.0.0.1", ["VMCSendIP_YNC"] = "127.0.0.1", ["VMCPort"] = receive, ["VMCSendPort"] = vmc, ["VMCSendPort_YNC"] = ync,
            ["vmcSendText1"] = native, ["vmcSendText2"] = trans, ["vmcCal_VR"] = true, ["vmcCal_MR"] = true, ["vmcCal_VRe"] = false,
            ["vmcCal_VR_Cmd"] = "VRキャリブレーション開始", ["vmcCal_MR_Cmd"] = "MRキャリブレーション開始", ["vmcCal_MRe_Cmd"] = "床キャリブレーション開始",
        };

        /// <summary>
        /// Every caption here is marked fixed; translation says whether the texts after the first
        /// are translations.
        /// </summary>
        static Dictionary<string, object> Update(bool translation, params string[] texts) => TestSupport.Caption(true, translation, texts);

        // 保存された設定で読み込み、ダイアログを開かずに接続する
        static PluginFunction Enabled(Dictionary<string, object> config)
        {
            // A fresh folder means no earlier saved settings can override config.
            var pf = Load(TestSupport.TempDir(), config);
            pf.onEnabled(new Dictionary<string, object>());
            return pf;
        }

        /// <summary>
        /// Values are set in one dialog, the plugin is terminated, and a second instance on the
        /// same folder must show the same values.
        /// </summary>
        [Fact]
        public void SettingsRoundTripThroughDialogTerminateAndLoad()
        {
            string dir = TestSupport.TempDir();
            var pf = Load(dir);
            // Each field gets a value unlike the defaults, so a dropped or swapped field shows in
            // the final comparison; OK makes the plugin accept them.
            TestSupport.WhenDialogOpens(f =>
            {
                var cw = (ConfigWindow)f;
                cw.VMCSendIP.Text = "127.0.0.2"; cw.VMCSendIP_YNC.Text = "127.0.0.3";
                cw.VMCPort.Value = 40001; cw.VMCSendPort.Value = 40002; cw.VMCSendPort_YNC.Value = 40003;
                cw.vmcCal_VR.Checked = true; cw.vmcCal_MR.Checked = false; cw.vmcCal_VRe.Checked = true;
                cw.vmcCal_VR_Cmd.Text = "a"; cw.vmcCal_MR_Cmd.Text = "b"; cw.vmcCal_MRe_Cmd.Text = "c";
                cw.vmcSendText1.Checked = true; cw.vmcSendText2.Checked = false;
                return DialogResult.OK;
            });
            pf.onRequestConfigWindow();
            pf.onTerminate(new Dictionary<string, object>());

            var again = Load(dir);
            object[] shown = null;
            TestSupport.WhenDialogOpens(f =>
            {
                var cw = (ConfigWindow)f;
                shown = new object[] { cw.VMCSendIP.Text, cw.VMCSendIP_YNC.Text, cw.VMCPort.Value, cw.VMCSendPort.Value, cw.VMCSendPort_YNC.Value,
                    cw.vmcCal_VR.Checked, cw.vmcCal_MR.Checked, cw.vmcCal_VRe.Checked, cw.vmcCal_VR_Cmd.Text, cw.vmcCal_MR_Cmd.Text, cw.vmcCal_MRe_Cmd.Text,
                    cw.vmcSendText1.Checked, cw.vmcSendText2.Checked };
                // Cancel leaves the reloaded values unchanged after they are read.
                return DialogResult.Cancel;
            });
            again.onRequestConfigWindow();
            // NumericUpDown.Value is decimal, so the ports compare as 40001m and not as int.
            Assert.Equal(new object[] { "127.0.0.2", "127.0.0.3", 40001m, 40002m, 40003m, true, false, true, "a", "b", "c", true, false }, shown);
        }

        [Fact]
        public void EnableListensOnTheReceivePortAndDisableStops()
        {
            int port = TestSupport.FreePort();
            var pf = Enabled(Config(port, 1, 1));
            // The plugin's private config window holds both the status label and the vmc receiver
            // used below.
            var cw = Private<ConfigWindow>(pf, "cw");
            Assert.StartsWith("接続しました", Private<ToolStripStatusLabel>(cw, "StatusText").Text);
            var received = new List<OscMessage>();
            var handler = cw.vmc.OnMessage;
            // The existing handler is kept and still called, so the plugin processes the message
            // while the test records it under the same lock the wait uses.
            cw.vmc.OnMessage = m => { lock (received) received.Add(m); handler(m); };
            var sender = new System.Net.Sockets.UdpClient();
            byte[] ok = new OscMessage("/VMC/Ext/OK", 1, 3, 0).ToByteArray();
            sender.Send(ok, ok.Length, "127.0.0.1", port);
            Assert.True(TestSupport.WaitFor(() => { lock (received) return received.Count == 1; }));
            Assert.Equal("/VMC/Ext/OK", received[0].Address);
            // Index 1 is the second OSC argument, 3 in the message sent above.
            Assert.Equal(3, received[0][1]);

            pf.onDisabled(new Dictionary<string, object>());
            Assert.StartsWith("切断しました", Private<ToolStripStatusLabel>(cw, "StatusText").Text);
            sender.Send(ok, ok.Length, "127.0.0.1", port);
            // The sleep gives a second packet time to arrive if the listener were still open; the
            // count must stay at one.
            System.Threading.Thread.Sleep(300);
            Assert.Single(received);
            pf.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void CalibrationPhraseSendsReadyThenExecWithItsMode()
        {
            using (var vmc = new OscListener())
            {
                // The VMC peer is the listener; the text peer gets port 1, which nothing here
                // reads.
                var config = Config(TestSupport.FreePort(), vmc.Port, 1);
                // Turns on the third mode, whose phrase is stored under vmcCal_MRe_Cmd.
                config["vmcCal_VRe"] = true;
                var pf = Enabled(config);
                // The phrase follows other words, so it only has to appear inside the caption.
                pf.UpdateText(Update(false, "では VRキャリブレーション開始"));
                Assert.Equal("/VMC/Ext/Set/Calib/Ready", vmc.Next().Address);
                // Each trigger sends Ready then Exec, and Exec's first argument is the mode: 0 for
                // VR, 1 for MR, 2 for the third phrase.
                var exec = vmc.Next();
                Assert.Equal("/VMC/Ext/Set/Calib/Exec", exec.Address);
                Assert.Equal(0, exec[0]);
                pf.UpdateText(Update(false, "MRキャリブレーション開始"));
                // Skips the Ready message that comes before each Exec.
                vmc.Next();
                Assert.Equal(1, vmc.Next()[0]);
                // This caption contains the third phrase but not the MR one, because "MR" is
                // followed by another character, so the mode is 2.
                pf.UpdateText(Update(false, "MR床キャリブレーション開始"));
                vmc.Next();
                Assert.Equal(2, vmc.Next()[0]);
                pf.UpdateText(Update(false, "こんにちは"));
                // A translation caption holding the VR phrase triggers nothing, and neither does
                // plain text; the 500 ms wait returns null.
                pf.UpdateText(Update(true, "VRキャリブレーション開始", "VRキャリブレーション開始"));
                Assert.Null(vmc.Next(500));
                pf.onTerminate(new Dictionary<string, object>());
            }
        }

        [Fact]
        public void CaptionTextGoesToTheTextPeerWhenChecked()
        {
            using (var ync = new OscListener())
            {
                // Both text boxes are checked; the VMC port is 1 and is not read.
                var pf = Enabled(Config(TestSupport.FreePort(), 1, ync.Port, native: true, trans: true));
                pf.UpdateText(Update(false, "こんにちは"));
                // An untranslated caption sends its single text to the Native address.
                var native = ync.Next();
                Assert.Equal("/YNC/Text/Native", native.Address);
                Assert.Equal("こんにちは", native[0]);
                pf.UpdateText(Update(true, "こんにちは", "hello", "你好", "안녕", "salut"));
                // The next four messages are the translations in order, so the translation caption
                // does not send Native again first.
                foreach (var (address, text) in new[] { ("/YNC/Text/Trans1", "hello"), ("/YNC/Text/Trans2", "你好"), ("/YNC/Text/Trans3", "안녕"), ("/YNC/Text/Trans4", "salut") })
                {
                    var m = ync.Next();
                    Assert.Equal(address, m.Address);
                    Assert.Equal(text, m[0]);
                }
                pf.onTerminate(new Dictionary<string, object>());
            }
            using (var ync = new OscListener())
            {
                // With both boxes at their default false, neither kind of caption is sent.
                var pf = Enabled(Config(TestSupport.FreePort(), 1, ync.Port));
                pf.UpdateText(Update(false, "こんにちは"));
                pf.UpdateText(Update(true, "こんにちは", "hello"));
                Assert.Null(ync.Next(500));
                pf.onTerminate(new Dictionary<string, object>());
            }
        }
    }
}
