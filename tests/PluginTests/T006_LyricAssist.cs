/*
 * Checks the lyric assist plugin through onLoad, onRequestConfigWindow and onTerminate. onLoad
 * stores the host callbacks from its message. The caption window is held in the private field cw.
 * Its settings are written to Plugin_LyricAssist.config as JSON on terminate and shown again after
 * the next load. Without a config file, the window shows fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Plugin_LyricAssist;
using Xunit;

namespace PluginTests
{
    public class T006_LyricAssist
    {
        static PluginFunction Load(string dir, Dictionary<string, object> extra = null)
        {
            var pf = new PluginFunction();
            var message = new Dictionary<string, object> { ["ConfigFolder"] = dir, ["PluginFolder"] = dir };
            // Entries in extra are copied over the two folder keys, so a test can add host
            // callbacks or replace the folders.
            foreach (var kv in extra ?? new Dictionary<string, object>()) message[kv.Key] = kv.Value;
            pf.onLoad(message);
            return pf;
        }

        /// <summary>
        /// The window is not exposed publicly, so it is read from the private instance field cw
        /// through reflection.
        /// </summary>
        static Minovel_Caption Window(PluginFunction pf) => (Minovel_Caption)typeof(PluginFunction).GetField("cw", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pf);

        [Fact]
        public void LoadKeepsTheHostCallbacks()
        {
            Action<string> log = s => { };
            Func<string, object> get = s => null;
            // Some values are plain strings rather than delegates. The assertion shows that onLoad
            // stores each value as given, without checking its type.
            var pf = Load(TestSupport.TempDir(), new Dictionary<string, object> { ["RegistIcon"] = "icon", ["GetSettingParam"] = get, ["SetSettingParam"] = "set", ["SendTextdata"] = "send", ["WriteLog"] = log });
            Assert.Equal(new object[] { "icon", get, "set", "send", log }, new[] { pf.registIcon, pf.getSettingParam, pf.setSettingParam, pf.sendTextdata, pf.writeLog });
            // With no WriteLog entry in the message, writeLog stays null.
            Assert.Null(Load(TestSupport.TempDir()).writeLog);
        }

        [Fact]
        public void WindowShowsDefaultsWithoutConfig()
        {
            var pf = Load(TestSupport.TempDir());
            pf.onRequestConfigWindow();
            var cw = Window(pf);
            Assert.True(cw.Visible);
            Assert.Equal(Color.White, cw.i_ForeColor);
            Assert.Equal(Color.Black, cw.i_BackColor);
            // The default TimerOffset is shown as a zero-padded signed text.
            Assert.Equal("-000006500", cw.TimerOffset.Text);
            cw.Close();
            // Closing only hides the window, and the next onRequestConfigWindow shows the same
            // instance again.
            Assert.False(cw.Visible);
            pf.onRequestConfigWindow();
            Assert.True(cw.Visible);
            pf.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void SavedSettingsAreShownAgainAfterTheNextLoad()
        {
            string dir = TestSupport.TempDir();
            string family = FontFamily.GenericSerif.Name;
            var pf = Load(dir);
            pf.onRequestConfigWindow();
            var cw = Window(pf);
            cw.TimerOffset.Text = "-000001234";
            cw.TTS_SpeakerDevice.Text = "speaker-1";
            cw.i_ForeColor = Color.Yellow;
            cw.i_BackColor = Color.FromArgb(10, 20, 30);
            cw.i_Font = new Font(family, 12);
            pf.onTerminate(new Dictionary<string, object>());
            // The saved file is read as JSON to confirm that TimerOffset is stored as the same
            // text.
            var saved = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path.Combine(dir, "Plugin_LyricAssist.config")));
            Assert.Equal("-000001234", saved["TimerOffset"]);

            var again = Load(dir);
            again.onRequestConfigWindow();
            var shown = Window(again);
            Assert.Equal("-000001234", shown.TimerOffset.Text);
            Assert.Equal("speaker-1", shown.TTS_SpeakerDevice.Text);
            Assert.Equal(Color.Yellow.ToArgb(), shown.i_ForeColor.ToArgb());
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), shown.i_BackColor.ToArgb());
            Assert.Equal(family, shown.i_Font.Name);
            again.onTerminate(new Dictionary<string, object>());

            // A start that never shows the window writes back what it loaded.
            string file = File.ReadAllText(Path.Combine(dir, "Plugin_LyricAssist.config"));
            // This instance is loaded and ended without opening the window, and the file must come
            // out byte for byte the same.
            Load(dir).onTerminate(new Dictionary<string, object>());
            Assert.Equal(file, File.ReadAllText(Path.Combine(dir, "Plugin_LyricAssist.config")));
        }
    }
}
