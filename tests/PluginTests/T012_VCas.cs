/*
 * Tests the VCas plugin's dialog settings and its OSC output. Settings accepted with OK survive
 * terminate and reload, while an edit closed with Cancel is dropped. Fixed captions go to the
 * VaNiiMenu address and the VaNiiGrass address according to their checkboxes and modes, and a
 * caption not marked fixed is not sent.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using VCasPlugin;
using Xunit;

namespace PluginTests
{
    public class T012_VCas
    {
        /// <summary>
        /// Wraps the shared loader with this plugin's assembly name; config is passed through
        /// unchanged.
        /// </summary>
        static PluginFunction Load(string dir, object config = null) => TestSupport.Load<PluginFunction>(dir, "Plugin_VCas", config);

        static Dictionary<string, object> Update(bool fixedText, bool translation, params string[] texts) => TestSupport.Caption(fixedText, translation, texts);

        [Fact]
        public void SettingsRoundTripThroughDialogTerminateAndLoad()
        {
            string dir = TestSupport.TempDir();
            var pf = Load(dir);
            TestSupport.WhenDialogOpens(f =>
            {
                var cw = (ConfigWindow)f;
                // Each index and port is distinct, so a swapped field shows in the comparison.
                cw.UseVaNiiGrass.Checked = true; cw.VaNiiGrassSendMode.SelectedIndex = 3;
                cw.SendToVaniiMenu.Checked = true; cw.SpeakMode_VaNiiMenu.SelectedIndex = 2;
                cw.VaNiiMenu_IP.Text = "127.0.0.5"; cw.VaNiiMenu_port.Value = 41000; cw.VaNiiMenu_Localport.Value = 41001;
                return DialogResult.OK;
            });
            pf.onRequestConfigWindow();
            // This IP change is cancelled, so the reload must still show 127.0.0.5.
            TestSupport.WhenDialogOpens(f => { ((ConfigWindow)f).VaNiiMenu_IP.Text = "x"; return DialogResult.Cancel; });
            pf.onRequestConfigWindow();
            pf.onTerminate(new Dictionary<string, object>());

            var again = Load(dir);
            object[] shown = null;
            TestSupport.WhenDialogOpens(f =>
            {
                var cw = (ConfigWindow)f;
                shown = new object[] { cw.UseVaNiiGrass.Checked, cw.VaNiiGrassSendMode.SelectedIndex, cw.SendToVaniiMenu.Checked, cw.SpeakMode_VaNiiMenu.SelectedIndex, cw.VaNiiMenu_IP.Text, cw.VaNiiMenu_port.Value, cw.VaNiiMenu_Localport.Value };
                return DialogResult.Cancel;
            });
            again.onRequestConfigWindow();
            // Port controls are NumericUpDown, whose decimal values compare as 41000m.
            Assert.Equal(new object[] { true, 3, true, 2, "127.0.0.5", 41000m, 41001m }, shown);
        }

        [Fact]
        public void FixedCaptionsGoOutUnderEachCheckedTargetsAddress()
        {
            using (var osc = new OscListener())
            {
                // Both targets send to the one listener. Menu mode 0 sends the first text; grass
                // mode 2 sends the third.
                var pf = Load(TestSupport.TempDir(), new { SendToVaniiMenu = true, SpeakMode_VaNiiMenu = 0, UseVaNiiGrass = true, VaNiiGrassSendMode = 2, VaNiiMenu_IP = "127.0.0.1", VaNiiMenu_port = osc.Port, VaNiiMenu_Localport = TestSupport.FreePort() });
                // Not fixed, so nothing is sent, and the first message received comes from the
                // next caption.
                pf.UpdateText(Update(false, false, "partial"));
                pf.UpdateText(Update(true, false, "こんにちは"));
                var menu = osc.Next();
                Assert.Equal("/VaNiiMenu/Text", menu.Address);
                Assert.Equal("こんにちは", menu[0]);
                // Only the grass message arrives for this caption, and the untranslated one gave
                // only the menu message; the 500 ms wait then finds nothing else.
                pf.UpdateText(Update(true, true, "こんにちは", "hello", "你好", "안녕", "salut"));
                var grass = osc.Next();
                Assert.Equal("/VaNiiGrass/Text", grass.Address);
                Assert.Equal("你好", grass[0]);
                Assert.Null(osc.Next(500));
                pf.onTerminate(new Dictionary<string, object>());
            }
            using (var osc = new OscListener())
            {
                // With both checkboxes off, a fixed caption sends nothing.
                var pf = Load(TestSupport.TempDir(), new { SendToVaniiMenu = false, UseVaNiiGrass = false, VaNiiMenu_port = osc.Port, VaNiiMenu_Localport = TestSupport.FreePort() });
                pf.UpdateText(Update(true, false, "こんにちは"));
                Assert.Null(osc.Next(500));
                pf.onTerminate(new Dictionary<string, object>());
            }
        }
    }
}
