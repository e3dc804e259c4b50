/*
 * Relays finished recognition or translation text from a host program to a local text-to-speech
 * server, either as a binary TCP packet or as an HTTP GET. The host is expected to call onLoad
 * first, which stores the config folder, creates the shared HttpClient and loads the saved
 * settings dictionary. onTerminate writes that dictionary back and disposes the settings dialog.
 * onRequestConfigWindow copies the settings into the dialog and back again on OK, and UpdateText
 * reads them on each call to choose which text to speak and with which voice settings. Speech runs
 * in PlayBouyomiChan, which is started without being awaited, so a delay there does not hold up
 * the caller.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Text; using System.Threading.Tasks; using Newtonsoft.Json; using System.IO; // Version.Text は 必ずプラグイン名 + 半角スペース２個 + バージョン番号 にする事
namespace OBSFilePlugin
{
    public class PluginFunction
    {
        /// <summary>
        /// One dialog instance is created with the object and reused for every settings request;
        /// onTerminate disposes it, so onRequestConfigWindow relies on onTerminate not having run
        /// yet.
        /// </summary>
        private ConfigWindow cw = new ConfigWindow();
        public string Plugin_ID = "CF32651E-4B92-4F8B-B328-C8E3CF7DF3DD";
        public string Plugin_Name = "棒読みちゃん連携  v1.0";
        /// <summary>
        /// Names the settings file, which onLoad and onTerminate both place at
        /// ConfigFolder/Plugin_Bouyomi.config.
        /// </summary>
        public string Plugin_Tag = "Plugin_Bouyomi";
        private string ConfigPath = "";
        private string PluginPath = "";
        /// <summary>
        /// Holds all settings under string keys; UpdateText reads it fresh on each call, so dialog
        /// changes apply to the next text without a reload.
        /// </summary>
        private Dictionary<string, object> ConfigData = new Dictionary<string, object>();
        /// <summary>
        /// Created only in onLoad; the HTTP path in PlayBouyomiChan uses it, so onLoad must run
        /// before any HTTP speech.
        /// </summary>
        private System.Net.Http.HttpClient netclient;
        private string BouyomiHistory_TID = "";
        public void onLoad(Dictionary<string, object> Message)
        {
            // Both folder keys must be present in the load message; a missing key throws here,
            // outside the try and before the client is created.
            ConfigPath = (string)Message["ConfigFolder"];
            PluginPath = (string)Message["PluginFolder"];
            ConfigData["set"] = "";
            try { 
                string sPath = Path.Combine(ConfigPath, Plugin_Tag + ".config");
                netclient = new System.Net.Http.HttpClient();
                netclient.DefaultRequestHeaders.ExpectContinue = false;         // 100 Continue を待たない
                netclient.DefaultRequestHeaders.ConnectionClose = true;         // 接続は使い捨て
                netclient.Timeout = new TimeSpan(0, 0, 5);                      // 5秒でタイムアウト（既定は100秒）
                // The client is made first, so a settings file that cannot be read leaves it in
                // place. A settings file replaces the whole dictionary, including the "set" entry
                // added above. Values come back as JSON types such as long, which is why every
                // read goes through ToString and int.TryParse.
                if (System.IO.File.Exists(sPath)) { using (StreamReader sr = new StreamReader(sPath, Encoding.UTF8)) { ConfigData = JsonConvert.DeserializeObject<Dictionary<string, object>>(sr.ReadToEnd()); } }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("-------------------------------------");
                System.Console.WriteLine("■エラー：" + ex.Message);
            }
        }
        public void onTerminate(Dictionary<string, object> Message)
        {
            try { 
                // Saves whatever the dictionary holds, including values taken from dialog
                // controls, and replaces the previous file because append is false.
                string sSave = JsonConvert.SerializeObject(ConfigData);
                using (StreamWriter sw = new StreamWriter(Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, Encoding.UTF8)){ sw.Write(sSave); sw.Close(); }
            } 
            catch (Exception ex)
            {
                System.Console.WriteLine("-------------------------------------");
                System.Console.WriteLine("■エラー：" + ex.Message);
            }
            // Runs after the try, so the dialog is disposed even when saving failed.
            cw.Dispose();
        }
        public void onRequestConfigWindow()
        {
            cw.Version.Text = Plugin_Name;
            int iVariable = 0;
            // Each read falls back to a default string when the key is absent, and a stored value
            // that does not parse leaves iVariable at 0. The defaults here are 0 for mode and
            // method, 50001 for the port, -1 for voice, volume, speed and tone, and 0 seconds of
            // delay.
            int.TryParse(ConfigData.ContainsKey("TTS_SpeakMode") ? ConfigData["TTS_SpeakMode"].ToString() : "0", out iVariable); cw.TTS_SpeakMode.SelectedIndex = iVariable;
            int.TryParse(ConfigData.ContainsKey("BouyoumiMethod") ? ConfigData["BouyoumiMethod"].ToString() : "0", out iVariable); cw.BouyoumiMethod.SelectedIndex = iVariable;
            int.TryParse(ConfigData.ContainsKey("BouyomiPort") ? ConfigData["BouyomiPort"].ToString() : "50001", out iVariable); cw.BouyomiPort.Value = iVariable;
            int.TryParse(ConfigData.ContainsKey("BouyomiID") ? ConfigData["BouyomiID"].ToString() : "-1", out iVariable); cw.BouyomiID.Value = iVariable;
            int.TryParse(ConfigData.ContainsKey("BouyomiVolume") ? ConfigData["BouyomiVolume"].ToString() : "-1", out iVariable); cw.BouyomiVolume.Value = iVariable;
            int.TryParse(ConfigData.ContainsKey("BouyomiSpeed") ? ConfigData["BouyomiSpeed"].ToString() : "-1", out iVariable); cw.BouyomiSpeed.Value = iVariable;
            int.TryParse(ConfigData.ContainsKey("BouyomiTone") ? ConfigData["BouyomiTone"].ToString() : "-1", out iVariable); cw.BouyomiTone.Value = iVariable;
            int.TryParse(ConfigData.ContainsKey("BouyomiDelay") ? ConfigData["BouyomiDelay"].ToString() : "0", out iVariable); cw.BouyomiDelay.Value = iVariable;
            // Only OK writes the control values back; any other result leaves the dictionary
            // unchanged. Changes reach disk only when onTerminate saves.
            if (cw.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ConfigData["TTS_SpeakMode"] = cw.TTS_SpeakMode.SelectedIndex;
                ConfigData["BouyoumiMethod"] = cw.BouyoumiMethod.SelectedIndex;
                ConfigData["BouyomiPort"] = cw.BouyomiPort.Value;
                ConfigData["BouyomiID"] = cw.BouyomiID.Value;
                ConfigData["BouyomiVolume"] = cw.BouyomiVolume.Value;
                ConfigData["BouyomiSpeed"] = cw.BouyomiSpeed.Value;
                ConfigData["BouyomiTone"] = cw.BouyomiTone.Value;
                ConfigData["BouyomiDelay"] = cw.BouyomiDelay.Value;
            }
        }
        /// <summary>
        /// Trigger messages are accepted and ignored.
        /// </summary>
        public void onTrigger(Dictionary<string, object> Message)
        {

        }
        /// <summary>
        /// Speaks only text marked as fixed. With UpdateTranslation set, modes 1 to 4 speak Text2
        /// to Text5. Without it, only mode 0 speaks, using Text1 or Text6. Any other combination of
        /// mode and flag speaks nothing.
        /// </summary>
        public void UpdateText(Dictionary<string, object> Message)
        {
            int iVariable = 0;
            int iTTS_SpeakMode = 0;
            int.TryParse(ConfigData.ContainsKey("TTS_SpeakMode") ? ConfigData["TTS_SpeakMode"].ToString() : "0", out iTTS_SpeakMode);
            int iBouyoumiMethod = 0;
            int.TryParse(ConfigData.ContainsKey("BouyoumiMethod") ? ConfigData["BouyoumiMethod"].ToString() : "0", out iBouyoumiMethod);
            int iBouyomiPort = 0;
            int.TryParse(ConfigData.ContainsKey("BouyomiPort") ? ConfigData["BouyomiPort"].ToString() : "50001", out iBouyomiPort);
            int iBouyomiID = 0;
            int.TryParse(ConfigData.ContainsKey("BouyomiID") ? ConfigData["BouyomiID"].ToString() : "0", out iBouyomiID);
            int iBouyomiVolume = 100;
            // Unlike the dialog, this path uses 0 for voice and 100 for volume when the key is
            // missing. A stored value that fails to parse still becomes 0, because TryParse
            // overwrites the initializer.
            int.TryParse(ConfigData.ContainsKey("BouyomiVolume") ? ConfigData["BouyomiVolume"].ToString() : "100", out iBouyomiVolume);
            int iBouyomiSpeed = 0;
            int.TryParse(ConfigData.ContainsKey("BouyomiSpeed") ? ConfigData["BouyomiSpeed"].ToString() : "-1", out iBouyomiSpeed);
            int iBouyomiTone = 0;
            int.TryParse(ConfigData.ContainsKey("BouyomiTone") ? ConfigData["BouyomiTone"].ToString() : "-1", out iBouyomiTone);
            int iBouyomiDelay = 0;
            int.TryParse(ConfigData.ContainsKey("BouyomiDelay") ? ConfigData["BouyomiDelay"].ToString() : "0", out iBouyomiDelay);

            // Message must carry TextFixed and UpdateTranslation as bools. The casts throw if a
            // key is missing or holds another type.
            if ((bool)Message["TextFixed"])
            {
                if ((bool)Message["UpdateTranslation"])
                {
                    switch (iTTS_SpeakMode)
                    {
                        // The call is not awaited, so UpdateText returns before the delay and the
                        // send have finished.
                        case 1: PlayBouyomiChan((string)Message["Text2"], iBouyomiID, iBouyomiVolume, iBouyomiSpeed, iBouyomiTone, iBouyomiDelay, iBouyomiPort, iBouyoumiMethod); break;   // 棒読みちゃん
                        case 2: PlayBouyomiChan((string)Message["Text3"], iBouyomiID, iBouyomiVolume, iBouyomiSpeed, iBouyomiTone, iBouyomiDelay, iBouyomiPort, iBouyoumiMethod); break;   // 棒読みちゃん
                        case 3: PlayBouyomiChan((string)Message["Text4"], iBouyomiID, iBouyomiVolume, iBouyomiSpeed, iBouyomiTone, iBouyomiDelay, iBouyomiPort, iBouyoumiMethod); break;   // 棒読みちゃん
                        case 4: PlayBouyomiChan((string)Message["Text5"], iBouyomiID, iBouyomiVolume, iBouyomiSpeed, iBouyomiTone, iBouyomiDelay, iBouyomiPort, iBouyoumiMethod); break;   // 棒読みちゃん
                    }
                }
                else
                {
                    // Text1 is used first, and Text6 only when Text1 is null or empty.
                    string sText = string.IsNullOrEmpty((string)Message["Text1"]) ? (string)Message["Text6"] : (string)Message["Text1"]; // 文章取得
                    switch (iTTS_SpeakMode)
                    {
                        case 0: PlayBouyomiChan(sText, iBouyomiID, iBouyomiVolume, iBouyomiSpeed, iBouyomiTone, iBouyomiDelay, iBouyomiPort, iBouyoumiMethod); break;   // 棒読みちゃん
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Sends one utterance. The method value chooses the transport: 0 for TCP, 1 for HTTP, and
        /// any other value sends nothing. Errors in either transport are caught and dropped.
        /// </summary>
        async Task PlayBouyomiChan(string sendingText, int iVoice, int iVolume, int iSpeed, int iTone, int DelaySpeak, int BouyomiPort, int BouyoumiMethod)
        {
            byte bCode = 0;
            short iCommand = 1;
            // Empty text sends nothing and skips the delay.
            if (sendingText.Length > 0)
            {
                byte[] bMessage = Encoding.UTF8.GetBytes(sendingText);
                // The length field counts UTF-8 bytes, not characters: "あい" is 2 characters but 6
                // bytes.
                int iLength = bMessage.Length;
                // The delay setting is in seconds, so 3 waits 3000 ms. It applies to both
                // transports.
                if (DelaySpeak > 0){ await Task.Delay(DelaySpeak * 1000); }
                if (BouyoumiMethod == 0)
                {
                    try
                    {
                        string server = "127.0.0.1";
                        System.Net.Sockets.TcpClient tc = null;
                        // A failed connection, for example when nothing is listening on the port,
                        // leaves tc null, and the text is dropped without an error.
                        try { tc = new System.Net.Sockets.TcpClient(server, BouyomiPort); } catch (Exception) { }
                        if (tc != null)
                        {
                            using (var networkStream = tc.GetStream())
                            using (var writer = new BinaryWriter(networkStream))
                            {
                                // BinaryWriter writes little-endian data: five 16-bit fields
                                // (command 1, speed, tone, volume and voice), one byte, a 32-bit
                                // length and then the text bytes. For "あ" that is 2*5+1+4+3 = 18
                                // bytes. The int settings are cast to short for these fields.
                                writer.Write(iCommand);
                                writer.Write((short)iSpeed);
                                writer.Write((short)iTone);
                                writer.Write((short)iVolume);
                                writer.Write((short)iVoice);
                                writer.Write(bCode);
                                writer.Write(iLength);
                                writer.Write(bMessage);
                            }
                            tc.Close();
                        }
                    }
                    catch { }
                }
                if (BouyoumiMethod == 1)
                {
                    try
                    {
                        // The text is URL-encoded and the settings are added as query parameters.
                        // For text "a b", voice 0, volume 100, speed -1 and tone -1, the path
                        // becomes /talk?text=a+b&voice=0&volume=100&speed=-1&tone=-1. The delay is
                        // not sent, because it was already waited out above.
                        string target1 = "http://localhost:" + BouyomiPort.ToString(), target2 = "/talk?text=" + System.Net.WebUtility.UrlEncode(sendingText) + "&voice=" + iVoice.ToString() + "&volume=" + iVolume.ToString() + "&speed=" + iSpeed.ToString() + "&tone=" + iTone.ToString();
                        // The response body is read and thrown away so the request completes. The
                        // 5-second timeout and the ConnectionClose header set in onLoad apply, and
                        // ConfigureAwait(false) lets the continuations run off the caller's
                        // context.
                        await (await netclient.GetAsync(new System.Uri(target1 + target2)).ConfigureAwait(false)).Content.ReadAsStringAsync().ConfigureAwait(false);
                    }
                    catch { }
                }

            }
        }


    }
}
