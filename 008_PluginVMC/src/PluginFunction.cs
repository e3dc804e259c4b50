/*
 * A plugin that keeps its settings in a dictionary saved as JSON and sends recognized speech text
 * over OSC. onLoad sets the defaults and then replaces the whole dictionary from the config file
 * when that file exists, and onTerminate writes it back. onRequestConfigWindow copies the settings
 * into the one shared ConfigWindow and copies them back when the dialog is accepted. That window
 * also owns the OSC sender and the connect and disconnect handlers that onEnabled and onDisabled
 * call. UpdateText reads flags on each message and sends translation lines, the native line or a
 * two-step calibration command, each on a background task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Rug.Osc;

namespace Plugin_VMC
{
    public class PluginFunction
    {
        /// <summary>
        /// Plugin_Tag also names the settings file "&lt;Plugin_Tag&gt;.config" inside the config
        /// folder.
        /// </summary>
        public string Plugin_ID = "560938C6-5044-4F3B-A3E2-AD38FCE8FAF1";
        public string Plugin_Name = "ばもきゃ連携(VMC)  v1.0";
        public string Plugin_Tag = "Plugin_VMC";

        /// <summary>
        /// One window lives for the plugin's lifetime and serves as the settings dialog and as the
        /// owner of the OSC connection, so every send and connect goes through it until onTerminate
        /// disposes it.
        /// </summary>
        private ConfigWindow cw = new ConfigWindow();
        private string ConfigPath = "";
        private string PluginPath = "";

        /// <summary>
        /// Values are boxed objects. After a JSON load Newtonsoft gives back integers as Int64
        /// rather than int, so ports are read through ToString and int.TryParse instead of being
        /// cast.
        /// </summary>
        private Dictionary<string, object> ConfigData = new Dictionary<string, object>();

        public void onLoad(Dictionary<string, object> Message)
        {
            // Message must hold both keys as strings, or the lookup or cast throws before any
            // defaults are set.
            this.ConfigPath = (string)Message["ConfigFolder"];
            this.PluginPath = (string)Message["PluginFolder"];
            // デフォルトのパラメータを設定
            // コンフィグ
            ConfigData["VMCSendIP_YNC"] = "127.0.0.1";
            // VMCSendIP gets no default here, so the dialog keeps its own text for it until OK is
            // pressed.
            ConfigData["VMCPort"] = 39538; // これはOSC受信のポートになる
            ConfigData["VMCSendPort"] = 39539; // これはVMC送信先のポートになる
            ConfigData["VMCSendPort_YNC"] = 39540; // これはYNC送信先のポートになる
            ConfigData["vmcSendText1"] = false;
            ConfigData["vmcSendText2"] = false;
            ConfigData["vmcCal_VR"] = false;
            ConfigData["vmcCal_MR"] = false;
            ConfigData["vmcCal_VRe"] = false;
            ConfigData["vmcCal_VR_Cmd"] = "VRキャリブレーション開始";
            ConfigData["vmcCal_MR_Cmd"] = "MRキャリブレーション開始";
            ConfigData["vmcCal_MRe_Cmd"] = "MR床キャリブレーション開始";
            // コンフィグの読込
            try
            {
                string vConfigPath = Path.Combine(ConfigPath, Plugin_Tag + ".config");
                if (File.Exists(vConfigPath))
                {
                    using (StreamReader vSr = new StreamReader(vConfigPath, System.Text.Encoding.UTF8))
                    {
                        // The loaded dictionary replaces the defaults instead of merging with
                        // them, so a key missing from the file is also missing afterwards.
                        ConfigData = JsonConvert.DeserializeObject<Dictionary<string, object>>(vSr.ReadToEnd());
                        vSr.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // If reading or parsing fails, ConfigData is not reassigned, so the defaults above
                // stay in effect.
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
        }

        public void onTerminate(Dictionary<string, object> Message)
        {
            // コンフィグの保存
            try
            {
                // The whole dictionary overwrites the same path that onLoad reads (append is
                // false), in UTF-8.
                string vStr = JsonConvert.SerializeObject(ConfigData);
                using (StreamWriter vSw = new StreamWriter(Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, System.Text.Encoding.UTF8))
                {
                    vSw.Write(vStr); vSw.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
            // The window is disposed after the save whether or not the save succeeded.
            cw.Dispose();
        }

        public void onRequestConfigWindow()
        {
            cw.Version.Text = Plugin_Name;
            // ConfigDataにあるメンバは呼び出し時にConfigウィンドウに転記する
            cw.VMCSendIP.Text = ConfigData.ContainsKey("VMCSendIP") ? (string)ConfigData["VMCSendIP"] : cw.VMCSendIP.Text;
            // Each setting falls back to the control's current text when its key is absent. The
            // cast expects the stored value to be a string.
            cw.VMCSendIP_YNC.Text = ConfigData.ContainsKey("VMCSendIP_YNC") ? (string)ConfigData["VMCSendIP_YNC"] : cw.VMCSendIP_YNC.Text;
            cw.vmcCal_VR_Cmd.Text = ConfigData.ContainsKey("vmcCal_VR_Cmd") ? (string)ConfigData["vmcCal_VR_Cmd"] : cw.vmcCal_VR_Cmd.Text;
            cw.vmcCal_MR_Cmd.Text = ConfigData.ContainsKey("vmcCal_MR_Cmd") ? (string)ConfigData["vmcCal_MR_Cmd"] : cw.vmcCal_MR_Cmd.Text;
            cw.vmcCal_MRe_Cmd.Text = ConfigData.ContainsKey("vmcCal_MRe_Cmd") ? (string)ConfigData["vmcCal_MRe_Cmd"] : cw.vmcCal_MRe_Cmd.Text;
            // Ports go through ToString because the stored value may be an int default, an Int64
            // from JSON or the control's Value type.
            cw.VMCPort.Text = ConfigData.ContainsKey("VMCPort") ? ConfigData["VMCPort"].ToString() : cw.VMCPort.Text;
            cw.VMCSendPort.Text = ConfigData.ContainsKey("VMCSendPort") ? ConfigData["VMCSendPort"].ToString() : cw.VMCSendPort.Text;
            cw.VMCSendPort_YNC.Text= ConfigData.ContainsKey("VMCSendPort_YNC") ? ConfigData["VMCSendPort_YNC"].ToString() : cw.VMCSendPort_YNC.Text;
            // JSON true and false come back as bool, so these casts match both loaded values and
            // defaults.
            cw.vmcCal_VR.Checked = ConfigData.ContainsKey("vmcCal_VR") ? (bool)ConfigData["vmcCal_VR"] : cw.vmcCal_VR.Checked;
            cw.vmcCal_MR.Checked = ConfigData.ContainsKey("vmcCal_MR") ? (bool)ConfigData["vmcCal_MR"] : cw.vmcCal_MR.Checked;
            cw.vmcCal_VRe.Checked = ConfigData.ContainsKey("vmcCal_VRe") ? (bool)ConfigData["vmcCal_VRe"] : cw.vmcCal_VRe.Checked;
            cw.vmcSendText1.Checked= ConfigData.ContainsKey("vmcSendText1") ? (bool)ConfigData["vmcSendText1"] : cw.vmcSendText1.Checked;
            cw.vmcSendText2.Checked = ConfigData.ContainsKey("vmcSendText2") ? (bool)ConfigData["vmcSendText2"] : cw.vmcSendText2.Checked;
            // ウィンドウを表示してConfigDataを更新する
            if (cw.ShowDialog() == DialogResult.OK)
            {
                // Only OK updates the settings, and Cancel leaves ConfigData unchanged. Ports are
                // stored as the controls' Value, not their text.
                ConfigData["VMCSendIP"]         = cw.VMCSendIP.Text;
                ConfigData["VMCSendIP_YNC"]     = cw.VMCSendIP_YNC.Text;
                ConfigData["VMCPort"]           = cw.VMCPort.Value;
                ConfigData["VMCSendPort"]       = cw.VMCSendPort.Value;
                ConfigData["VMCSendPort_YNC"]   = cw.VMCSendPort_YNC.Value;
                ConfigData["vmcCal_VR"]         = cw.vmcCal_VR.Checked;
                ConfigData["vmcCal_MR"]         = cw.vmcCal_MR.Checked;
                ConfigData["vmcCal_VRe"]        = cw.vmcCal_VRe.Checked;
                ConfigData["vmcSendText1"]      = cw.vmcSendText1.Checked;
                ConfigData["vmcSendText2"]      = cw.vmcSendText2.Checked;
                ConfigData["vmcCal_VR_Cmd"]     = cw.vmcCal_VR_Cmd.Text;
                ConfigData["vmcCal_MR_Cmd"]     = cw.vmcCal_MR_Cmd.Text;
                ConfigData["vmcCal_MRe_Cmd"]    = cw.vmcCal_MRe_Cmd.Text;
            }
        }

        public void onEnabled(Dictionary<string, object> Message)
        {
            try
            {
                // The port text is refreshed from the settings before the connect handler runs.
                // The handler is called directly with null event args.
                cw.VMCPort.Text = ConfigData.ContainsKey("VMCPort") ? ConfigData["VMCPort"].ToString() : cw.VMCPort.Text;
                cw.btVMCConnect_Click(this, null);
            }
            catch (Exception e)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
        }

        public void onDisabled(Dictionary<string, object> Message)
        {
            try
            {
                // Errors during disconnect are only logged.
                cw.btVMCDisconnect_Click(this, null);
            }
            catch (Exception e)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + e.Message);
            }
        }

        // トリガー発動時の挙動
        public void onTrigger(Dictionary<string, object> Message)
        {

        }

        // SMCにテキストを飛ばす処理
        public void UpdateText(Dictionary<string, object> Message)
        {
            bool vUpTrans = (bool)Message["TextFixed"];
            int vShowCaptionMode = 0;
            // A failed parse also leaves 0, so an unreadable mode counts as mode 0.
            int.TryParse(Message["ShowCaptionMode"].ToString(), out vShowCaptionMode);
            // The non-short-circuit | evaluates both sides but gives the same result as ||. For
            // example, mode 1 with TextFixed false sends nothing.
            if (vShowCaptionMode == 0 | vUpTrans)
            {
                // UpdateTranslation chooses between the translation-lines branch and the
                // native-text branch. They never both run for one message.
                if ((bool)Message["UpdateTranslation"])
                {
                    // 翻訳文○行の場合は翻訳テキストのみ送信
                    if ((bool)ConfigData["vmcSendText2"])
                    {
                        try
                        {
                            // int.TryParse sets its out value to 0 on failure, so these
                            // initializers are always overwritten. A missing key parses the
                            // fallback string instead, for example "39540" becomes vport 39540.
                            // lport is the local (receive) port and vport is the destination.
                            string vIP      = (string)ConfigData["VMCSendIP_YNC"];
                            int vport       = 39538;
                            int lport       = 39540;
                            int.TryParse(ConfigData.ContainsKey("VMCPort") ? ConfigData["VMCPort"].ToString() : "39538", out lport);
                            int.TryParse(ConfigData.ContainsKey("VMCSendPort_YNC") ? ConfigData["VMCSendPort_YNC"].ToString() : "39540", out vport);

                            //UIスレッドをブロックしないようにするための指定
                            Task.Run(() =>
                            {
                                // Four messages go out in order, Trans1 to Trans4, carrying Text2
                                // to Text5. The lambda captures Message, so the host's dictionary
                                // is read on the pool thread, and the surrounding catch only
                                // covers the setup before Task.Run.
                                OscMessage vMsgT = new OscMessage("/YNC/Text/Trans1", Message["Text2"]);
                                SendToSMC(vMsgT, vIP, vport, lport);
                                vMsgT = new OscMessage("/YNC/Text/Trans2", Message["Text3"]);
                                SendToSMC(vMsgT, vIP, vport, lport);
                                vMsgT = new OscMessage("/YNC/Text/Trans3", Message["Text4"]);
                                SendToSMC(vMsgT, vIP, vport, lport);
                                vMsgT = new OscMessage("/YNC/Text/Trans4", Message["Text5"]);
                                SendToSMC(vMsgT, vIP, vport, lport);
                            }).ConfigureAwait(false);
                        }
                        catch (Exception) { }
                    }
                }
                else
                {
                    // 発言者＋発言文を送信
                    string vText = (string)(String.IsNullOrEmpty((string)Message["Text1"]) ? Message["Text6"] : Message["Text1"]);
                    // vCalled becomes true when the text contains any command whose flag is on,
                    // anywhere in the string. For example, "じゃあVRキャリブレーション開始" with vmcCal_VR on
                    // matches the default VR command. The vmcCal_VRe flag gates the vmcCal_MRe_Cmd
                    // text.
                    bool vCalled = false;
                    if ((bool)ConfigData["vmcCal_VR"] && vText.IndexOf((string)ConfigData["vmcCal_VR_Cmd"]) >= 0){ vCalled = true; }
                    if ((bool)ConfigData["vmcCal_MR"] && vText.IndexOf((string)ConfigData["vmcCal_MR_Cmd"]) >= 0) { vCalled = true; }
                    if ((bool)ConfigData["vmcCal_VRe"] && vText.IndexOf((string)ConfigData["vmcCal_MRe_Cmd"]) >= 0) { vCalled = true; }
                    // コンフィグ設定でキャリブレーションがONになっていて音声入力マッチがあればキャリブレーション命令発行
                    if (vCalled)
                    {
                        // Later checks win. An MRe match gives 2 even if MR also matched, MR alone
                        // gives 1, and a match on VR only keeps 0.
                        int vMode = 0; // default:0 (VRC)
                        if ((bool)ConfigData["vmcCal_MR"] && (vText.IndexOf((string)ConfigData["vmcCal_MR_Cmd"]) >= 0)) 
                        {
                            vMode = 1; // MR
                        }
                        if((bool)ConfigData["vmcCal_VRe"] && vText.IndexOf((string)ConfigData["vmcCal_MRe_Cmd"]) >= 0)
                        {
                            vMode = 2; // VRC常設床
                        }
                        try
                        {
                            // Calibration goes to VMCSendIP and VMCSendPort, not to the YNC
                            // address, but it uses the same local port, VMCPort.
                            string vIP = (string)ConfigData["VMCSendIP"];
                            int vport       = 39538;
                            int lport       = 39539;
                            int.TryParse(ConfigData.ContainsKey("VMCPort") ? ConfigData["VMCPort"].ToString() : "39538", out lport);
                            int.TryParse(ConfigData.ContainsKey("VMCSendPort") ? ConfigData["VMCSendPort"].ToString() : "39539", out vport);

                            //UIスレッドをブロックしないようにするための指定
                            Task.Run(() =>
                            {
                                // Ready is sent first and Exec, carrying the mode number, goes 100
                                // ms later. The wait blocks only the pool thread, not the caller.
                                OscMessage vMsgCalReady = new OscMessage("/VMC/Ext/Set/Calib/Ready");
                                SendToSMC( vMsgCalReady, vIP, vport, lport);
                                Task.Delay(100).Wait();
                                OscMessage vMsgCal = new OscMessage("/VMC/Ext/Set/Calib/Exec", vMode);
                                SendToSMC(vMsgCal, vIP, vport, lport);
                            }).ConfigureAwait(false);
                        }
                        catch (Exception) { }

                    }

                    // This check is separate from calibration, so one utterance can both trigger a
                    // calibration and be forwarded as text.
                    if ((bool)ConfigData["vmcSendText1"])
                    {
                        // YNCに送信
                        try
                        {
                            string vIP = (string)ConfigData["VMCSendIP_YNC"];
                            int vport = 39538;
                            int lport = 39540;
                            int.TryParse(ConfigData.ContainsKey("VMCPort") ? ConfigData["VMCPort"].ToString() : "39538", out lport);
                            int.TryParse(ConfigData.ContainsKey("VMCSendPort_YNC") ? ConfigData["VMCSendPort_YNC"].ToString() : "39540", out vport);

                            //UIスレッドをブロックしないようにするための指定
                            Task.Run(() =>
                            {
                                // Text1 is sent even when vText above fell back to Text6.
                                OscMessage vMsgT = new OscMessage("/YNC/Text/Native", Message["Text1"]);
                                SendToSMC(vMsgT, vIP, vport, lport);
                            }).ConfigureAwait(false);
                        }
                        catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// Every send goes through the window's vmc sender, with the destination IP and port and
        /// the local port given per call.
        /// </summary>
        public void SendToSMC(OscMessage msg, string vIP, int vport, int lport)
        {
            cw.vmc.SendMessage(msg, vIP, vport, lport);
        }

    }
}
