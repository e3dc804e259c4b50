/*
 * Shows a picture in a separate window when recognized text contains a keyword, acting as a plugin
 * that the host drives through the on* callbacks, UpdateText and PostRecognition. onLoad reads the
 * JSON settings and the keyword-to-path CSV into ReplaceDic, and onRequestConfigWindow edits the
 * settings and reloads the CSV. PostRecognition picks an image path, first from ReplaceDic and
 * then from file names in the cache folder, and passes it to SearchPict, which draws it on the
 * form's UI thread. UpdateText arms a one-shot timer that later blanks the picture and resets
 * LoadedCardQuery, so the same image can be shown again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Net.Http;
using System.Drawing;

namespace Plugin_PhotoPickup
{
    public class PluginFunction
    {
        /// <summary>
        /// Image window shared by the timer callback, SearchPict and the enable, disable and unload
        /// callbacks; its size is saved to and restored from the settings file.
        /// </summary>
        public CardImage ci = new CardImage();

        public string Plugin_ID = "7680C2D1-A7B6-41B5-A7BF-D7A5BFBB3B40";
        public string Plugin_Name = "フォト読み込み v1.0";
        public string Plugin_Tag = "Plugin_PhotoPickup";

        private string ConfigPath = "";
        private string PluginPath = "";
        private Dictionary<string, object> ConfigData = new Dictionary<string, object>();
        /// <summary>
        /// Keyword to image path, filled from the first two comma-separated columns of each CSV
        /// line; a repeated keyword keeps the path from its last line.
        /// </summary>
        private Dictionary<string, string> ReplaceDic = new Dictionary<string, string>();
        public ConfigWindow cw;
        /// <summary>
        /// Path of the image now on screen, or "" when nothing has been shown or the timer has
        /// cleared it; PostRecognition compares against it to skip reloading the same picture.
        /// </summary>
        private string LoadedCardQuery = "";

        private HttpClient netclient;

        //タイマー
        private System.Threading.Timer ClearTimer;

        //プラグインロード時に呼ばれる
        public void onLoad(Dictionary<string, object> Message)
        {
            //渡される引数
            //ConfigFolder     [string] Config保存用のフォルダパス
            //PluginFolder     [string] プラグインおいてあるフォルダのパス

            ConfigPath = (string)Message["ConfigFolder"];
            PluginPath = (string)Message["PluginFolder"];

            //初期設定
            ConfigData["set"] = "";
            ConfigData["CardDicName"] = "";
            ConfigData["CacheDir"] = "";
            ConfigData["SearchLanguage"] = "japanese"; //検索時に使用する言語
            ConfigData["ClearMode_Clear"] = false;
            ConfigData["ClearMode_Time"] = true;
            ConfigData["RemainTimer"] = "2";
            ConfigData["ImageWidth"] = "200";
            ConfigData["ImageHeight"] = "300";

            // The callback runs on a thread-pool thread, so the picture is cleared through Invoke
            // on the form's thread, and only once the form has a window handle.
            ClearTimer = new System.Threading.Timer(et =>
            {
                if (ci.IsHandleCreated)
                {
                    ci.Invoke(new Action(() =>
                    {
                        ci.CardImageView.Image = null;
                    }));
                }
                LoadedCardQuery = "";
            });
            // Keeps the timer idle until UpdateText gives it a due time.
            ClearTimer.Change(Timeout.Infinite, Timeout.Infinite);

            cw = new ConfigWindow(this);

            //Fileがあれば読み出す
            try
            {
                string ConfigFile = System.IO.Path.Combine(ConfigPath, Plugin_Tag + ".config");
                if (System.IO.File.Exists(ConfigFile))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(ConfigFile, System.Text.Encoding.UTF8))
                    {
                        // The parsed file replaces the defaults above as a whole, so keys missing
                        // from the file are gone, which is why the reads below check ContainsKey.
                        ConfigData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(sr.ReadToEnd());
                    }
                }

                //configのセット
                cw.CardDicName.Text = (ConfigData.ContainsKey("CardDicName")) ? (string)ConfigData["CardDicName"] : "";

                // Sizes are saved as integers in onTerminate, and Json.NET reads them back as
                // Int64 objects, so they are turned into strings with ToString rather than cast.
                string ImageHeight = (ConfigData.ContainsKey("ImageHeight")) ? ConfigData["ImageHeight"].ToString() : "300";
                string ImageWidth = (ConfigData.ContainsKey("ImageWidth")) ? ConfigData["ImageWidth"].ToString() : "200";
                int hg = 300, wd = 200;
                // If parsing fails, TryParse writes 0, so the initial 300 and 200 do not survive a
                // value that cannot be parsed.
                int.TryParse(ImageWidth, out wd);
                int.TryParse(ImageHeight, out hg);

                ci.Height = hg;
                ci.Width = wd;

                // LoadDictionary2 reads the path stored in ConfigData["CardDicName"], not its
                // argument.
                LoadDictionary2(cw.CardDicName.Text);

            }
            catch (Exception ex)
            {
                System.Console.WriteLine("-------------------------------------");
                System.Console.WriteLine("■エラー：" + ex.Message);
            }


            try
            {
                netclient = new HttpClient();
                netclient.DefaultRequestHeaders.ExpectContinue = false;
                netclient.DefaultRequestHeaders.ConnectionClose = true;
                // Requests made with this client give up after 5 seconds.
                netclient.Timeout = new TimeSpan(0, 0, 5); //それぞれ時,分,秒を表す
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("-------------------------------------");
                System.Console.WriteLine("■エラー：" + ex.Message);
            }

            try
            {
                // If CacheDir is "", CreateDirectory throws, and the empty catch absorbs it.
                if (!Directory.Exists((string)ConfigData["CacheDir"]))
                    Directory.CreateDirectory((string)ConfigData["CacheDir"]);
            }
            catch { }

        }

        //プラグインアンロード時に呼ばれる
        public void onTerminate(Dictionary<string, object> Message)
        {

            ci.Close();

            // Stores the current window size, which may have been resized by the user, so the next
            // onLoad restores it.
            ConfigData["ImageWidth"] = ci.Width;
            ConfigData["ImageHeight"] = ci.Height;

            //設定をFileに保存する
            try
            {
                string strJson = Newtonsoft.Json.JsonConvert.SerializeObject(ConfigData);
                using (StreamWriter sw = new StreamWriter(System.IO.Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, System.Text.Encoding.UTF8))
                {
                    sw.Write(strJson);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + ex.Message);
            }


            ClearTimer.Dispose();
            cw.Dispose();
            ci.Dispose();

        }


        //プラグインの設定画面表示のタイミングで呼ばれる
        public void onRequestConfigWindow()
        {
            cw.Version.Text = Plugin_Name;
            cw.CardDicName.Text = (ConfigData.ContainsKey("CardDicName")) ? (string)ConfigData["CardDicName"] : cw.CardDicName.Text;
            cw.CacheDir.Text = (ConfigData.ContainsKey("CacheDir")) ? (string)ConfigData["CacheDir"] : cw.CacheDir.Text;
            cw.ClearMode_Clear.Checked = (ConfigData.ContainsKey("ClearMode_Clear")) ? (bool)ConfigData["ClearMode_Clear"] : cw.ClearMode_Clear.Checked;
            cw.ClearMode_Time.Checked = (ConfigData.ContainsKey("ClearMode_Time")) ? (bool)ConfigData["ClearMode_Time"] : cw.ClearMode_Time.Checked;

            try
            {
                // The cast sits in a try so that a stored value that is not a string leaves the
                // text box as it is.
                cw.RemainTimer.Text = (ConfigData.ContainsKey("RemainTimer")) ? (string)ConfigData["RemainTimer"] : cw.RemainTimer.Text;
            }
            catch { }

            // Settings change only when the dialog closes with OK, and any other result discards
            // the edits.
            if (cw.ShowDialog() == DialogResult.OK)
            {
                // ConfigData must hold the new dictionary path before LoadDictionary2 runs,
                // because that method reads the path from ConfigData.
                ConfigData["CardDicName"] = cw.CardDicName.Text;
                ConfigData["CacheDir"] = cw.CacheDir.Text;
                ConfigData["ClearMode_Clear"] = cw.ClearMode_Clear.Checked;
                ConfigData["ClearMode_Time"] = cw.ClearMode_Time.Checked;
                ConfigData["RemainTimer"] = cw.RemainTimer.Text;
                LoadDictionary2(cw.CardDicName.Text);

            }

        }

        //プラグイン実行開始のタイミングで呼ばれる。
        public void onEnabled(Dictionary<string, object> Message)
        {
            try
            {
                ci?.Show();
            }
            catch { }
        }

        public void onDisabled(Dictionary<string, object> Message)
        {
            try
            {
                ci?.Hide();
            }
            catch { }
        }

        public void onTrigger(Dictionary<string, object> Message)
        {
            return;
        }

        private void LoadDictionary2(string filename)
        {

            try
            {

                ReplaceDic.Clear();
                if (ConfigData.ContainsKey("CardDicName") && System.IO.File.Exists((string)ConfigData["CardDicName"]))
                {
                    using (System.IO.StreamReader sr = new StreamReader(new System.IO.FileStream((string)ConfigData["CardDicName"], System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite), System.Text.Encoding.UTF8))
                    {

                        // Lines with fewer than two comma-separated fields are skipped, and any
                        // fields after the second are ignored.
                        while (!sr.EndOfStream)
                        {
                            string[] wk = sr.ReadLine().Split(',');
                            if (wk.Length >= 2)
                            {
                                ReplaceDic[wk[0]] = wk[1];
                            }

                        }
                    }
                }                


            }
            catch (Exception ex)
            {
            }
        }

        //ｴﾃﾞｨｯﾄﾎﾞｯｸｽの値が更新された後に呼ばれる
        //引数
        //TextFixed  [bool]        テキスト確定フラグ
        //ShowCaptionMode [int]    キャプチャ対象ウィンドウのテキスト取得モード
        public void UpdateText(Dictionary<string, object> Message)
        {
            bool TextFixed = (bool)Message["TextFixed"];
            int ShowCaptionMode = 0;
            int.TryParse(Message["ShowCaptionMode"].ToString(), out ShowCaptionMode);

            // A confirmed text with time-based clearing starts the countdown; every later call
            // restarts it, so the picture is cleared only after updates stop for the whole delay.
            if (TextFixed && (bool)ConfigData["ClearMode_Time"])
            {
                string strWk = (ConfigData.ContainsKey("RemainTimer")) ? (string)ConfigData["RemainTimer"] : "10";
                int iWk = 10;
                // If parsing fails, TryParse leaves 0, which makes the timer fire at once.
                int.TryParse(strWk, out iWk);
                // The delay setting is in seconds; "2" gives a single firing after 2000 ms,
                // because an infinite period means no repeat.
                ClearTimer.Change(iWk * 1000, Timeout.Infinite);
            }
        }

        //認識完了後に呼ばれる
        //戻り値は翻訳に使われます。
        public string PostRecognition(Dictionary<string, object> Message)
        {
            // The text is returned unchanged, so looking up the picture has no effect on what is
            // translated.
            string Result = (string)Message["Text"];
            string CardQuery = "";

            try
            {
                // The first keyword found anywhere in the text wins, in the order the dictionary
                // enumerates. For example, with the entry "Dragon" and the text "Red Dragon", the
                // mapped path is chosen.
                foreach (var pair in ReplaceDic)
                {
                    if (Result.IndexOf(pair.Key) >= 0)
                    {
                        //文字があればそれを優先
                        CardQuery = pair.Value;
                        break;
                    }
                }

                if (CardQuery == "")
                {
                    //cacheディレクトリにあるか
                    foreach (var fl in Directory.EnumerateFiles((string)ConfigData["CacheDir"] ?? "", "*.*", SearchOption.TopDirectoryOnly))
                    {

                        Console.WriteLine(System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(fl)));
                        // Matches a cache file whose name without extension appears in the text.
                        // For example, "cache/Goblin.png" matches "Goblin King", and the full path
                        // becomes the query.
                        if (Result.IndexOf(System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(fl))) > -1)
                        {
                            CardQuery = fl;
                            break;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
            }

            // When no match is found, CardQuery is "", which stops the timer; SearchPict then does
            // nothing and the current picture stays until a later countdown clears it.
            if (LoadedCardQuery != CardQuery)
            {
                ClearTimer.Change(Timeout.Infinite, Timeout.Infinite); //Timer Stop
                SearchPict(CardQuery);      //次のカードを検索
            }

            return Result;
        }

        /// <summary>
        /// 画像パスを指定して、画像を登録する
        /// </summary>
        /// <param name="CardQuery">画像ファイルのパス</param>
        private void SearchPict(string CardQuery)
        {

            // File.Exists is false for "" or a missing file, so nothing changes in that case.
            if (System.IO.File.Exists(CardQuery ?? ""))
            {

                // Set before loading, so if Image.FromFile throws, the same path is still treated
                // as loaded and is not retried until the timer resets it.
                LoadedCardQuery = CardQuery;

                //どこに表示させるのか
                try
                {
                    if (ci.IsHandleCreated)
                    {
                        ci.Invoke(new Action(() =>
                        {
                            ci.CardImageView.Image = Image.FromFile(CardQuery ?? "");
                        }));
                    }
                }
                catch (Exception ex)
                {

                }


            }




        }


    }
}
