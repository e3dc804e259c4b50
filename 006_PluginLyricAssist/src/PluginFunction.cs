/*
 * Connects a plugin host to a caption window. onLoad reads the folder paths and optional callback
 * objects from the host's message, creates the window, and loads saved settings from a JSON file
 * named after Plugin_Tag in the config folder. onRequestConfigWindow fills the window's speaker
 * list from the DirectSound output devices, copies the saved colours, font, timer offset and
 * device into the window, and shows it. onTerminate hides the window, reads its current values
 * back into the same dictionary, rewrites the file and disposes the window. ConfigData is the
 * state all three share, and onLoad must run first because it creates the window the other methods
 * use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Drawing;

namespace Plugin_LyricAssist
{
    public class PluginFunction
    {
        private string ConfigPath = "";
        public string PluginPath = "";
        /// <summary>
        /// Holds the settings as they are read from and written to the JSON file.
        /// onRequestConfigWindow casts the values it reads back to string.
        /// </summary>
        private Dictionary<string, object> ConfigData = new Dictionary<string, object>();

        public string Plugin_ID = "19AE5137-36CE-4AB1-A32C-76D2D69E77B4";
        public string Plugin_Name = "歌詞表示支援 v1.0";
        public string Plugin_Tag = "Plugin_LyricAssist";

        /// <summary>
        /// Created in onLoad and disposed in onTerminate. Both other methods dereference it without
        /// a null check.
        /// </summary>
        Minovel_Caption cw;

        // 追加ここから
        public object registIcon;
        /// <summary>
        /// Objects supplied by the host are kept untyped and stay null when the host's message
        /// lacks the matching key.
        /// </summary>
        public object getSettingParam;
        public object setSettingParam;
        public object sendTextdata;
        public object writeLog;
        // 追加ここまで

        /// <summary>
        /// 開始時に呼ばれる関数
        /// </summary>
        /// <param name="Message"></param>
        public void onLoad(Dictionary<string, object> Message)
        {
            // These casts sit outside any try block. If the message lacks either folder key,
            // onLoad throws before the window is created.
            ConfigPath = (string)Message["ConfigFolder"];
            PluginPath = (string)Message["PluginFolder"];

            // This placeholder survives only when no config file exists, because a successful read
            // replaces the whole dictionary.
            ConfigData["set"] = "";
            cw = new Minovel_Caption(this);

            // 追加ここから
            try
            {
                if (Message.ContainsKey("RegistIcon"))
                {
                    registIcon = Message["RegistIcon"];
                }
                if (Message.ContainsKey("GetSettingParam"))
                {
                    getSettingParam = Message["GetSettingParam"];
                }
                if (Message.ContainsKey("SetSettingParam"))
                {
                    setSettingParam = Message["SetSettingParam"];
                }
                if (Message.ContainsKey("SendTextdata"))
                {
                    sendTextdata = Message["SendTextdata"];
                }
                if (Message.ContainsKey("WriteLog"))
                {
                    writeLog = Message["WriteLog"];
                }
            }
            catch (Exception)
            {

            }
            // 追加ここまで

            try
            {
                String filename = Path.Combine(ConfigPath, Plugin_Tag + ".config");
                if (System.IO.File.Exists(filename))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(filename, System.Text.Encoding.UTF8))
                    {
                        // Replaces the dictionary instead of merging into it, so only keys found
                        // in the file remain. Missing keys fall back to the defaults chosen in
                        // onRequestConfigWindow.
                        ConfigData = JsonConvert.DeserializeObject<Dictionary<string, object>>(sr.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                // Read or parse errors are only written to the console, and the existing
                // dictionary stays in use.
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
        }

        /// <summary>
        /// 終了時に呼ばれる関数
        /// </summary>
        public void onTerminate(Dictionary<string, object> Message)
        {
            try
            {
                // Settings are read back from the window's controls, so the file is written only
                // at shutdown. A window never shown this session holds only its defaults, so the
                // settings loaded from the file are kept as they are.
                cw.Hide();
                if (cw.IsHandleCreated)
                {
                    ConfigData["speakerDevice"] = cw.TTS_SpeakerDevice.Text;
                    ConfigData["TimerOffset"] = cw.TimerOffset.Text;
                    ConfigData["FC"] = cw.i_ForeColor;
                    ConfigData["BC"] = cw.i_BackColor;
                    ConfigData["FontName"] = cw.i_Font.Name;
                }

                var json = JsonConvert.SerializeObject(ConfigData);
                // Passing false overwrites any earlier file instead of appending to it.
                using (StreamWriter sw = new StreamWriter(Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, Encoding.UTF8))
                {
                    sw.Write(json);
                    sw.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }

            // Runs outside the try block, so the window is disposed even when saving failed.
            cw.Dispose();
        }

        /// <summary>
        /// 設定画面要求時に実行される。
        /// </summary>
        public void onRequestConfigWindow()
        {
            try
            {
                // Ensures the key exists so that the string cast in the matching loop finds a
                // value.
                if (ConfigData.ContainsKey("speakerDevice") == false)
                {
                    ConfigData["speakerDevice"] = "";
                }
                cw.TTS_SpeakerDevice.Items.Clear();
                foreach (var device in NAudio.Wave.DirectSoundOut.Devices)
                {
                    cw.TTS_SpeakerDevice.Items.Add(device);
                }
                // Items are the device info objects themselves, so the list shows each device's
                // Description.
                cw.TTS_SpeakerDevice.DisplayMember = "Description";
                cw.TTS_SpeakerDevice.ValueMember = "Guid";

                try
                {
                    if (cw.TTS_SpeakerDevice.Items.Count > 0)
                    {
                        // Selects the first device in advance, so a saved value that matches
                        // nothing still leaves a device selected.
                        cw.TTS_SpeakerDevice.SelectedIndex = 0;
                    }
                    for (int i = 0; i < cw.TTS_SpeakerDevice.Items.Count; i++)
                    {
                        // A device matches when its GUID text contains the saved string. For
                        // example, a saved fragment of a GUID selects the first device whose GUID
                        // includes it, and the break keeps that first match.
                        if (((NAudio.Wave.DirectSoundDeviceInfo)cw.TTS_SpeakerDevice.Items[i]).Guid.ToString().IndexOf((string)ConfigData["speakerDevice"]) >= 0)
                        {
                            cw.TTS_SpeakerDevice.SelectedIndex = i;
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while matching, such as a non-string saved value, clears the
                    // saved device.
                    ConfigData["speakerDevice"] = "";
                }
            }
            catch (Exception)
            {

            }

            try
            {
                // Each cast throws if the stored value is not a string. That skips the rest of
                // this block and leaves the remaining fields unchanged.
                // A colour is saved as its name, or as its components ("10, 20, 30") when it has
                // none; ColorConverter reads both. Text that is neither is taken as a name (an
                // unknown one gives a transparent colour), so it does not stop the rest of this block.
                Color ReadColor(string text)
                {
                    try { return (Color)new ColorConverter().ConvertFromInvariantString(text); }
                    catch (Exception) { return Color.FromName(text); }
                }
                cw.i_ForeColor = ConfigData.ContainsKey("FC") ? ReadColor((string)ConfigData["FC"]) : Color.White;
                cw.i_BackColor = ConfigData.ContainsKey("BC") ? ReadColor((string)ConfigData["BC"]) : Color.Black;
                // Only the font family is restored. The size always comes from the window's own
                // font.
                cw.i_Font = new Font(ConfigData.ContainsKey("FontName") ? (string)ConfigData["FontName"] : cw.Font.Name, cw.Font.Size);
                cw.TimerOffset.Text = ConfigData.ContainsKey("TimerOffset") ?
                                            (string)ConfigData["TimerOffset"] :
                                            "-000006500";
            }
            catch { }

            // Runs after the colour and font block, so it applies even when that block stopped
            // early on a bad value.
            cw.TTS_SpeakerDevice.Text = ConfigData.ContainsKey("speakerDevice") ? (string)ConfigData["speakerDevice"] : "";

            // The same window instance is shown on every request, since it is only hidden and not
            // recreated until onTerminate disposes it.
            cw.Show();
        }
    }
}
