/*
 * Implements an update-notification plugin driven by host callbacks: onLoad reads the folder paths
 * and installed version from the host's argument dictionary, loads a JSON config and starts a
 * silent update check. checkUpdate downloads a page, scans its href links for .zip archives, turns
 * each file name into a version number and compares it with the installed version, offering to
 * open the first newer archive in a browser. The last version offered is kept in CheckedVer so the
 * same version is not offered again, and onTerminate writes it back to the same config file. The
 * translation hooks return their texts unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace YNC_NeoPlugin;

public class PluginFunction
{
    /// <summary>
    /// Created with each instance and disposed in onTerminate.
    /// </summary>
    ConfigWindow cw = new ConfigWindow();
    public string Plugin_ID = "58E2E50D-FB63-4D8E-A504-EA133516A544"; //GUID
    public string Plugin_Name = "更新通知プラグイン v1.1";            //プラグイン名
    public string Plugin_Tag = "UpdatePlugin";                        //プラグインTag

    /// <summary>
    /// Filled by onLoad from the host arguments; onTerminate and checkUpdate rely on them, so
    /// onLoad must run first.
    /// </summary>
    private string ConfigPath = "";
    private string PluginPath = "";
    private string Version    = "";
    /// <summary>
    /// Persisted under the config key CheckedVer; a newer archive whose parsed version equals it is
    /// not offered again, and it is set even when the user answers No.
    /// </summary>
    public  double CheckedVer = 0;       // ネットから取得したバージョン
    /// <summary>
    /// Besides CheckedVer it may hold DownloadPageURL; the whole dictionary is written back on
    /// terminate, so other keys survive a round trip.
    /// </summary>
    Dictionary<string, object> ConfigData = new Dictionary<string, object>();


    public PluginFunction()
    {
    }

    /// <summary>
    /// ロード時の処理（プラグインのロード完了時に呼ばれます）
    /// </summary>
    /// <param name="Message">プラグイン生成時引数リスト</param>
    public void onLoad(Dictionary<string, object> Message)
    {
        // Each of these keys must be present and hold a string; a missing key throws here, before
        // the try below.
        ConfigPath = (string)Message["ConfigFolder"];
        PluginPath = (string)Message["PluginFolder"];
        Version = (string)Message["Version"];

        try
        {
            // Config読み込み
            string file = Path.Combine(ConfigPath, Plugin_Tag + ".config");
            // With no file, ConfigData stays empty and defaults apply: CheckedVer 0 and the
            // built-in download page.
            if (File.Exists(file))
            {
                using (StreamReader sr = new StreamReader(file, Encoding.UTF8))
                {
                    ConfigData = JsonConvert.DeserializeObject<Dictionary<string, object>>(sr.ReadToEnd());
                }
            }
        }
        catch (Exception ex)
        {
            // A read or parse failure is only logged, and loading continues with the empty
            // ConfigData.
            Console.WriteLine("-------------------------------------");
            Console.WriteLine("■エラー：" + ex.Message);
        }

        if (ConfigData.ContainsKey("CheckedVer"))
        {
            // The stored number is cast straight to double; onTerminate writes it from the double
            // field.
            CheckedVer = (double)ConfigData["CheckedVer"];
        }
        // false keeps the check quiet when nothing newer is found; only an update prompt or a
        // download failure shows a box.
        checkUpdate(false);
    }

    /// <summary>
    /// 終了時の処理（プラグインの終了前に呼ばれます）
    /// </summary>
    /// <param name="Message">プラグイン終了時引数リスト</param>
    public void onTerminate(Dictionary<string, object> Message)
    {
        try
        {

            // Records the latest offered version so the next onLoad skips prompting for it.
            ConfigData["CheckedVer"] = CheckedVer;
            // Config書き込み
            string s = JsonConvert.SerializeObject(ConfigData);
            // append is false, so the file is overwritten with the whole ConfigData as JSON each
            // time.
            using (StreamWriter sw = new StreamWriter(Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, Encoding.UTF8))
            {
                sw.Write(s);
                sw.Close();
            }
        } catch (Exception ex) {
            Console.WriteLine("-------------------------------------");
            Console.WriteLine("■エラー：" + ex.Message);
        }
        // Disposed after the save, whether or not the save failed.
        cw.Dispose();
    }

    /// <summary>
    /// 設定画面リクエスト
    /// </summary>
    public void onRequestConfigWindow() {

        // true makes a manual check also confirm when the installed version is current.
        checkUpdate(true);
    }

    /// <summary>
    /// トリガー処理
    /// </summary>
    /// <param name="Message">トリガー引数リスト</param>
    public void onTrigger(Dictionary<string, object> Message) {
    }

    /// <summary>
    /// テキスト更新（タブ毎のテキストが更新される時に呼ばれます）
    /// </summary>
    /// <param name="Message">テキスト引数リスト</param>
    public void UpdateText(Dictionary<string, object> Message)
    {
    }

    /// <summary>
    /// 更新確認
    /// </summary>
    public async void checkUpdate(bool needOKMessage)
    {
        // Being async void, this returns to the caller at the await; any exception other than
        // WebException raised in the worker lands in the empty catch below, so the check just
        // stops.
        try
        {
            // Runs off the host's thread. Message boxes are shown on the host's (UI) thread, the
            // browser launch is issued from this worker thread.
            var ui = System.Threading.SynchronizationContext.Current;
            // Returns the user's choice: without a captured context it shows the box on the
            // calling thread, otherwise Send blocks the worker until the box closes and r holds
            // the answer.
            DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                DialogResult r = DialogResult.None;
                if (ui == null) { return MessageBox.Show(text, "更新通知", buttons, icon); }
                ui.Send(_ => r = MessageBox.Show(text, "更新通知", buttons, icon), null);
                return r;
            }
            await Task.Run(() =>
            {
                Dictionary<string, string> Link_List = new Dictionary<string, string>();
                WebClient client = new WebClient();
                // A DownloadPageURL entry in the config overrides the built-in page.
                string url = ConfigData.ContainsKey("DownloadPageURL") ? ConfigData["DownloadPageURL"].ToString() : "https://downloads.example/ync-neo/";

                try
                {
                    client.Encoding = System.Text.Encoding.UTF8;
                    string buf = client.DownloadString(url);
                    // The lazy match ends each capture at the first closing quote; matches are
                    // walked in page order, which decides which archive counts as stable.
                    Regex regex = new Regex("href=\"(?<url>.+?)\"");
                    Match result = regex.Match(buf);

                    string key = "";
                    string zip = "";
                    bool needUpdate = false;
                    int i = 0;
                    while (result.Success)
                    {
                        // Only links containing .zip count as archives, and i counts them, so the
                        // first archive on the page is treated as the stable release and later
                        // ones as development builds.
                        if(result.Value.ToLower().IndexOf(".zip") > 0) {
                            zip = result.Value;
                            zip = zip.Replace("href=", "");
                            zip = zip.Replace("\"", "");
                            //ファイル名からバージョンを抽出
                            // Taken from the link without href=" so that a bare file name works too.
                            string temp = zip.ToLower();
                            // Keeps the part after the last slash, so a path or full URL reduces
                            // to the file name; with no slash n is -1 and the whole string stays.
                            int n = temp.LastIndexOf('/');
                            temp = temp.Substring(n + 1).ToLower();
                            n = temp.IndexOf(".zip");
                            temp = temp.Substring(0, n);
                            // Example: yncneo_v1.2c_x64.zip is yncneo_v1.2c_x64 at this point,
                            // 1.2c_x64 after this line and 1.2c(64bit) after the lines below.
                            temp = temp.Replace("(", "").Replace(")", "").Replace(" ", "").Replace("yncneo_v", "").ToLower().Replace(" ", "");
                            temp = temp.Replace("version", "");
                            temp = temp.Replace("_x86", "(32bit)");
                            temp = temp.Replace("_x64", "(64bit)");

                            //リンクを入れておく
                            Link_List[temp] = result.Value.Substring(6, result.Value.Length - 7);
                            key = temp;
                            // Letters a to d become digits 0 to 3 so a suffix reads as a decimal:
                            // Version 1.2b gives 1.21, and key 1.2c(64bit) starts with 1.22, so
                            // that archive is newer.
                            string orgVersion = Version.ToLower().Replace("version", "").Replace(" ", "").Replace("a", "0").Replace("b", "1").Replace("c", "2").Replace("d", "3");
                            key = key.Replace("a", "0").Replace("b", "1").Replace("c", "2").Replace("d", "3");
                            double installedVer = 0, archiveVer = 0;
                            // A version that fails to parse counts as 0. An unparsable archive
                            // name is then never newer. A "(32bit)" or "(64bit)" label is not part
                            // of the number.
                            double.TryParse(orgVersion, out installedVer);
                            double.TryParse(key.Split('(')[0], out archiveVer);
                            // needUpdate lets only the first newer archive on the page count;
                            // later newer links are parsed but neither offered nor recorded.
                            if (archiveVer > installedVer && !needUpdate)
                            {
                                needUpdate = true;
                                DialogResult r = DialogResult.No;
                                // A version already recorded in CheckedVer is not offered again,
                                // so r stays No and no browser opens.
                                if (CheckedVer != archiveVer)
                                {
                                    if (i == 0)
                                    {
                                        r = Show("安定板の更新バージョンがあるようです。\r\n Version : " + key + "\r\n\r\nダウンロードしますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                    } else {
                                        r = Show("開発版の更新バージョンがあるようです。\r\n Version : " + key + "\r\n\r\nダウンロードしますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                    }
                                }
                                // Recorded whatever the answer, so declining also suppresses the
                                // prompt for this version in later silent and manual checks.
                                CheckedVer = archiveVer;
                                // The link is resolved against the page URL, so relative hrefs
                                // work, and only an http or https result is opened.
                                if (r == DialogResult.Yes
                                    && Uri.TryCreate(new Uri(url), zip, out Uri target)
                                    && (target.Scheme == Uri.UriSchemeHttps || target.Scheme == Uri.UriSchemeHttp))
                                {
                                    // With UseShellExecute, the URL opens in the default browser,
                                    // which handles the download. Mono does not hand a URL on to
                                    // xdg-open itself, so elsewhere than Windows it is called by name.
                                    bool windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
                                    // Nothing waits on the started process; its working directory
                                    // is the folder of the plugin assembly.
                                    Process.Start(new ProcessStartInfo()
                                    {
                                        FileName         = windows ? target.AbsoluteUri : "xdg-open",
                                        Arguments        = windows ? "" : "\"" + target.AbsoluteUri + "\"",
                                        CreateNoWindow   = true,
                                        UseShellExecute  = true,
                                        WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                        WindowStyle      = ProcessWindowStyle.Hidden
                                    });
                                }
                            }
                            i++;
                        }
                        result = result.NextMatch();
                    }
                    // Also false after a newer archive was skipped as already recorded, so no
                    // message is shown then.
                    if (!needUpdate)
                    {
                        if (needOKMessage) 
                        {
                            Show("このバージョンは最新版のようです。", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                }
                catch (WebException)
                {
                    // Only a download failure surfacing as WebException gets a box, even during
                    // the silent startup check.
                    Show("処理に失敗しました", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Disposes the WebClient on every path, including after the error box.
                    client.Dispose();
                }

            }).ConfigureAwait(false);
        } catch (Exception) { 
        }

    }

    /// <summary>
    /// 翻訳前のフックポイント
    /// </summary>
    /// <param name="Message">引数リスト</param>
    /// <returns>戻り値リスト</returns>
    public Dictionary<string, object> PreTranslation(Dictionary<string, object> Message)
    {
        // Returns a new dictionary holding Text1 to Text4 unchanged; every key read must exist or
        // the indexer throws KeyNotFoundException, and a non-string value throws
        // InvalidCastException.
        Dictionary<string, object> ReturnMessage = new Dictionary<string, object>();

        string Text1 = (string)Message["Text1"];
        string Text2 = (string)Message["Text2"];
        string Text3 = (string)Message["Text3"];
        string Text4 = (string)Message["Text4"];

        string LanguageNative = (string)Message["LanguageNative"];
        string Language1      = (string)Message["Language1"];
        string Language2      = (string)Message["Language2"];
        string Language3      = (string)Message["Language3"];
        string Language4      = (string)Message["Language4"];

        ReturnMessage["Text1"] = Text1;
        ReturnMessage["Text2"] = Text2;
        ReturnMessage["Text3"] = Text3;
        ReturnMessage["Text4"] = Text4;

        return ReturnMessage;
    }

    /// <summary>
    /// 翻訳後のフックポイント
    /// </summary>
    /// <param name="Message">引数リスト</param>
    /// <returns>戻り値リスト</returns>
    public Dictionary<string, object> PostTranslation(Dictionary<string, object> Message)
    {
        // Same pass-through as PreTranslation, with the same required keys, called after
        // translation.
        Dictionary<string, object> ReturnMessage = new Dictionary<string, object>();

        string Text1 = (string)Message["Text1"];
        string Text2 = (string)Message["Text2"];
        string Text3 = (string)Message["Text3"];
        string Text4 = (string)Message["Text4"];

        string LanguageNative = (string)Message["LanguageNative"];
        string Language1      = (string)Message["Language1"];
        string Language2      = (string)Message["Language2"];
        string Language3      = (string)Message["Language3"];
        string Language4      = (string)Message["Language4"];

        ReturnMessage["Text1"] = Text1;
        ReturnMessage["Text2"] = Text2;
        ReturnMessage["Text3"] = Text3;
        ReturnMessage["Text4"] = Text4;

        return ReturnMessage;
    }
}
