/*
 * Relays fixed speech captions from the host over OSC and keeps the plugin's settings in the
 * ConfigData dictionary. onLoad must run first: it records the config folder and loads the JSON
 * file. onRequestConfigWindow copies ConfigData into the shared window, and copies the controls
 * back only on OK. onTerminate saves ConfigData and stops the sender. UpdateText picks a text for
 * each target with Caption and hands it to SendCaption, which reads the address and ports on every
 * call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Rug.Osc;
using VMC_Websocket_OBS;

namespace VCasPlugin
{
    /// <summary>
    /// Plugin entry points called by the host. Captions go to VaNiiMenu and VaNiiGrass as OSC
    /// messages; settings are written to "&lt;ConfigFolder&gt;/Plugin_VCas.config" on terminate.
    /// </summary>
    public class PluginFunction
    {
        public string Plugin_ID = "212BBB8F-490F-421E-862E-876FBB6C20A6";
        public string Plugin_Name = "VCas連携  v1.0";
        public string Plugin_Tag = "Plugin_VCas";

        /// <summary>
        /// One window serves every dialog call. It is refilled from ConfigData each time and
        /// disposed in onTerminate.
        /// </summary>
        private ConfigWindow cw = new ConfigWindow();
        private VMC vmc = new VMC();        // VaNiiMenu / VaNiiGrass への送信（VMCプロトコル）
        /// <summary>
        /// -1 means no port has been opened yet. SendCaption restarts the sender whenever this
        /// differs from the configured local port.
        /// </summary>
        private int vmcLocalPort = -1;      // 送信ソケットを開いているポート
        private string ConfigPath = "";
        private string PluginPath = "";

        private Dictionary<string, object> ConfigData = new Dictionary<string, object>();

        public void onLoad(Dictionary<string, object> Message)
        {
            this.ConfigPath = (string)Message["ConfigFolder"];
            this.PluginPath = (string)Message["PluginFolder"];
            cw._pf = this;
            try
            {
                string vConfigPath = Path.Combine(ConfigPath, Plugin_Tag + ".config");
                if (File.Exists(vConfigPath))
                {
                    using (StreamReader vSr = new StreamReader(vConfigPath, Encoding.UTF8))
                    {
                        // A read or parse failure is only logged and leaves the empty dictionary,
                        // so all defaults apply.
                        ConfigData = JsonConvert.DeserializeObject<Dictionary<string, object>>(vSr.ReadToEnd());
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
        }

        public void onTerminate(Dictionary<string, object> Message)
        {
            // コンフィグの保存
            try
            {
                // Overwrites the file with ConfigData as it stands, including values never changed
                // in this session.
                using (StreamWriter vSw = new StreamWriter(Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, Encoding.UTF8))
                {
                    vSw.Write(JsonConvert.SerializeObject(ConfigData));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
            vmc.Stop();
            cw.Dispose();
        }

        public void onRequestConfigWindow()
        {
            cw.Version.Text = Plugin_Name;
            // ConfigDataにあるメンバは呼び出し時にConfigウィンドウに転記する
            cw.UseVaNiiGrass.Checked = ConfigData.ContainsKey("UseVaNiiGrass") && (bool)ConfigData["UseVaNiiGrass"];
            // For the number boxes and the address, a missing key falls back to the control's
            // current value; for the mode boxes it falls back to the first entry.
            cw.VaNiiGrassSendMode.SelectedIndex = GetInt("VaNiiGrassSendMode", 0);
            cw.SendToVaniiMenu.Checked = ConfigData.ContainsKey("SendToVaniiMenu") && (bool)ConfigData["SendToVaniiMenu"];
            cw.SpeakMode_VaNiiMenu.SelectedIndex = GetInt("SpeakMode_VaNiiMenu", 0);
            cw.VaNiiMenu_IP.Text = ConfigData.ContainsKey("VaNiiMenu_IP") ? (string)ConfigData["VaNiiMenu_IP"] : cw.VaNiiMenu_IP.Text;
            cw.VaNiiMenu_port.Value = GetInt("VaNiiMenu_port", (int)cw.VaNiiMenu_port.Value);
            cw.VaNiiMenu_Localport.Value = GetInt("VaNiiMenu_Localport", (int)cw.VaNiiMenu_Localport.Value);
            // ウィンドウを表示してConfigDataを更新する
            if (cw.ShowDialog() == DialogResult.OK)
            {
                ConfigData["UseVaNiiGrass"]       = cw.UseVaNiiGrass.Checked;
                ConfigData["VaNiiGrassSendMode"]  = cw.VaNiiGrassSendMode.SelectedIndex;
                ConfigData["SendToVaniiMenu"]     = cw.SendToVaniiMenu.Checked;
                ConfigData["SpeakMode_VaNiiMenu"] = cw.SpeakMode_VaNiiMenu.SelectedIndex;
                ConfigData["VaNiiMenu_IP"]        = cw.VaNiiMenu_IP.Text;
                ConfigData["VaNiiMenu_port"]      = cw.VaNiiMenu_port.Value;
                ConfigData["VaNiiMenu_Localport"] = cw.VaNiiMenu_Localport.Value;
            }
        }

        public void onTrigger(Dictionary<string, object> Message)
        {

        }

        // 確定した字幕を送信する
        public void UpdateText(Dictionary<string, object> Message)
        {
            if (!(bool)Message["TextFixed"])
            {
                return;
            }
            // Each target is decided on its own, with its own mode, so one update may go to both,
            // one or neither. Example: with SpeakMode_VaNiiMenu 0 and VaNiiGrassSendMode 2, a
            // native update goes only to VaNiiMenu, and the following translation update goes only
            // to VaNiiGrass as its Text3.
            if (ConfigData.ContainsKey("SendToVaniiMenu") && (bool)ConfigData["SendToVaniiMenu"])
            {
                SendCaption("/VaNiiMenu/Text", Caption(Message, GetInt("SpeakMode_VaNiiMenu", 0)));
            }
            if (ConfigData.ContainsKey("UseVaNiiGrass") && (bool)ConfigData["UseVaNiiGrass"])
            {
                SendCaption("/VaNiiGrass/Text", Caption(Message, GetInt("VaNiiGrassSendMode", 0)));
            }
        }

        /// <summary>
        /// Mode 0 reads the native text (Text6 when Text1 is empty) of a non-translation update;
        /// modes 1 to 4 read Text2 to Text5 of a translation update. Anything else gives null.
        /// </summary>
        private string Caption(Dictionary<string, object> Message, int mode)
        {
            if ((bool)Message["UpdateTranslation"])
            {
                // Example: mode 3 reads "Text" + 4, that is Text4; mode 0 or 5 on a translation
                // update gives null.
                return mode >= 1 && mode <= 4 ? (string)Message["Text" + (mode + 1)] : null;
            }
            if (mode != 0)
            {
                return null;
            }
            // An empty Text6 is still returned as an empty string, and SendCaption skips only
            // null, so an empty caption can be sent.
            return string.IsNullOrEmpty((string)Message["Text1"]) ? (string)Message["Text6"] : (string)Message["Text1"];
        }

        private void SendCaption(string address, string text)
        {
            if (text == null)
            {
                return;
            }
            try
            {
                string vIP = ConfigData.ContainsKey("VaNiiMenu_IP") ? (string)ConfigData["VaNiiMenu_IP"] : "127.0.0.1";
                int vport = GetInt("VaNiiMenu_port", 39972);
                int lport = GetInt("VaNiiMenu_Localport", 39539);
                // 送信元ポートが変わったら開き直す
                if (vmcLocalPort != lport)
                {
                    vmc.Stop();
                    // If Start throws, vmcLocalPort keeps its old value and the next caption tries
                    // again. Example: after the local port changes from 39539 to 39540, the sender
                    // is stopped and started on 39540 before sending.
                    vmc.Start(lport);
                    vmcLocalPort = lport;
                }
                vmc.SendMessage(new OscMessage(address, text), vIP, vport, lport);
            }
            catch (Exception e)
            {
                // Only logged. UpdateText calls SendCaption once per target, so a failure toward
                // one target does not stop the other.
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
        }

        // JSON を通すと数値は long / double になるので文字列経由で読む
        private int GetInt(string key, int defaultValue)
        {
            int value = defaultValue;
            // A missing key skips TryParse and keeps the default. A present value is parsed from
            // its text, so a JSON long 39972 gives 39972, while "1.5" or "abc" fails, TryParse
            // leaves 0, and the default is restored.
            if (ConfigData.ContainsKey(key) && !int.TryParse(ConfigData[key].ToString(), out value))
            {
                value = defaultValue;
            }
            return value;
        }
    }
}
