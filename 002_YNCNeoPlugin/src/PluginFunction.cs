/*
 * Dictionary plugin that rewrites text passing through a host's recognition and translation hooks.
 * onLoad reads a JSON config from the host's config folder and loads two comma-separated
 * dictionaries whose paths are stored in that config. onRequestConfigWindow lets the user change
 * those paths and reloads both dictionaries, and onTerminate writes the config back.
 * PostRecognition applies the two-column replace dictionary to recognized text, while
 * PreTranslation uses the header-based conversion dictionary to swap native-language terms for
 * each target language's terms. Both work through numbered placeholders so that text already
 * substituted is not matched again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace YNC_NeoPlugin
{
    public class PluginFunction
    {
        /// <summary>
        /// One window instance is reused for every config request and is disposed in onTerminate;
        /// onLoad also writes the version label into it.
        /// </summary>
        private ConfigWindow cw = new ConfigWindow();

        public string Plugin_ID = "FFF6ED9F-DAA2-4E3C-BA54-DBE9E2F69312";
        public string Plugin_Name = "辞書プラグイン v1.0";
        /// <summary>
        /// The config file is named Plugin_Tag + ".config"; it is read in onLoad and written in
        /// onTerminate.
        /// </summary>
        public string Plugin_Tag = "Plugin_Dictionary";

        private string ConfigPath = "";
        private string PluginPath = "";
        /// <summary>
        /// Settings persisted as JSON; the keys Dictionary1Name and Dictionary2Name hold the file
        /// paths that the two loaders read.
        /// </summary>
        private Dictionary<string, object> ConfigData = new Dictionary<string, object>();

        /// <summary>
        /// One entry per data row of the conversion file, mapping each upper-cased header cell to
        /// that row's cell, e.g. {EN: cat, FR: chat}.
        /// </summary>
        private List<Dictionary<string, string>> ConversionDic = new List<Dictionary<string, string>>();
        /// <summary>
        /// Maps the first cell of each replace-file line to its second cell; a repeated first cell
        /// keeps the later line's value.
        /// </summary>
        private Dictionary<string, string> ReplaceDic = new Dictionary<string, string>();

        public void onLoad(Dictionary<string, object> Message)
        {
            // コンフィグの場所とプラグインの場所を取得します。
            ConfigPath = (string)Message["ConfigFolder"];
            // These casts run before the try, so a missing key throws to the caller.
            PluginPath = (string)Message["PluginFolder"];

            // コンフィグを初期化しておきます。
            ConfigData["set"] = "";

            // バージョン情報を記入しておきます。
            cw.Version.Text = Plugin_Name;

            try
            {
                // コンフィグがあれば、読み込みます。
                string ConfigFile = Path.Combine(ConfigPath, Plugin_Tag + ".config");
                if (File.Exists(ConfigFile) == true)
                {
                    using (var sr = new System.IO.StreamReader(ConfigFile, Encoding.UTF8))
                    {
                        var text = sr.ReadToEnd();
                        // Deserialization replaces the whole ConfigData object, so the "set" entry
                        // above survives only if the file lacks its own.
                        ConfigData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(text);
                    }
                }

                // 辞書を読み込む処理
                LoadDictionary1(cw.Dictionary1Name.Text);
                // The loaders read their paths from ConfigData, so they must run after the file is
                // loaded; a failure while reading the config skips both loads, leaving the
                // dictionaries empty and the hooks passing text through unchanged.
                LoadDictionary2(cw.Dictionary2Name.Text);
            }
            catch (Exception err)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + err.Message);
            }
        }

        public void onTerminate(Dictionary<string, object> Message)
        {
            try
            {
                // コンフィグを保存します。
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(ConfigData);
                // Passing false overwrites any existing config file instead of appending to it.
                using (var sw = new StreamWriter(Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, Encoding.UTF8))
                {
                    sw.Write(json);
                    sw.Close();
                }
            }
            catch (Exception err)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + err.Message);
            }

            // コンフィグで使用しているウィンドウを閉じておきます。
            cw.Dispose();
        }

        /// <summary>
        /// Cancelling keeps ConfigData and both loaded dictionaries as they were; OK stores the
        /// paths and reloads both files, so they apply to the next text the hooks receive.
        /// </summary>
        public void onRequestConfigWindow()
        {
            // コンフィグの設定内容を再反映させます。
            cw.Dictionary1Name.Text = ConfigData.ContainsKey("Dictionary1Name") ? (string)ConfigData["Dictionary1Name"] : "";
            cw.Dictionary2Name.Text = ConfigData.ContainsKey("Dictionary2Name") ? (string)ConfigData["Dictionary2Name"] : "";

            // コンフィグを表示して、結果がOKなら反映させます。
            if (cw.ShowDialog() == DialogResult.OK)
            {
                ConfigData["Dictionary1Name"] = cw.Dictionary1Name.Text;
                ConfigData["Dictionary2Name"] = cw.Dictionary2Name.Text;

                // 変換辞書を再度読み込みます。
                LoadDictionary1(cw.Dictionary1Name.Text);

                // 置換辞書を再度読み込みます。
                LoadDictionary2(cw.Dictionary2Name.Text);
            }
        }

        /// <summary>
        /// These two hooks have empty bodies, so they leave plugin state untouched.
        /// </summary>
        public void onTrigger(Dictionary<string, object> Message)
        {
        }
        public void UpdateText(Dictionary<string, object> Message)
        {
        }

        public string PostRecognition(Dictionary<string, object> Message)
        {
            string OldText = (string)Message["Text"];

            // 辞書がなければ何もしない
            if (ReplaceDic.Count == 0)
            {
                return OldText;
            }


            // 一時退避用
            Dictionary<string, string> SaveKey = new Dictionary<string, string>();
            Dictionary<string, string> SaveValue = new Dictionary<string, string>();
            // いくつあるか数える
            int count = 0;

            try
            {
                foreach (KeyValuePair<string, string> Pair in ReplaceDic)
                {
                    // An empty key (a line whose first cell is empty) would make Replace throw, so it
                    // replaces nothing.
                    if (Pair.Key != "" && OldText.IndexOf(Pair.Key) >= 0)
                    {
                        // Every occurrence of the key gets the same placeholder, and count keeps
                        // each key's placeholder distinct.
                        OldText = OldText.Replace(Pair.Key, "@@" + count + "@@");

                        SaveKey["@@" + count + "@@"] = Pair.Key;
                        SaveValue["@@" + count + "@@"] = Pair.Value;

                        count++;
                    }
                }

                // もし、抜き出し置き換えを行っていたら、
                if (count > 0)
                {
                    // 抜き出した変数を戻す時に、置き換え
                    foreach (KeyValuePair<string, string> Pair in SaveValue)
                    {
                        OldText = OldText.Replace(Pair.Key, Pair.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
            // An exception inside the try ends processing, and the text is returned as it stood at
            // that point.
            return OldText;
        }

        public Dictionary<string, object> PreTranslation(Dictionary<string, object> Message)
        {
            // 空の辞書参照を作成する
            Dictionary<string, object> Result = new Dictionary<string, object>();

            // メッセージから各テキストを取り出す
            string Old_Text1 = (string)Message["Text1"];
            // These reads are outside the try, so a missing key throws to the caller.
            string Old_Text2 = (string)Message["Text2"];
            string Old_Text3 = (string)Message["Text3"];
            string Old_Text4 = (string)Message["Text4"];

            // メッセージから言語情報を取り出す
            string LanguageN = (string)Message["LanguageNative"];
            string Language1 = (string)Message["Language1"];
            string Language2 = (string)Message["Language2"];
            string Language3 = (string)Message["Language3"];
            string Language4 = (string)Message["Language4"];

            // 言語情報を配列に格納
            string[] Language = { Language1, Language2, Language3, Language4 };

            // テキストを配列に格納
            string[] Old_Text = { Old_Text1, Old_Text2, Old_Text3, Old_Text4 };

            // 辞書がなければ何もしない
            if (ConversionDic.Count == 0)
            {
                // 各テキストをそのまま結果に格納する
                Result["Text1"] = Old_Text[0];
                Result["Text2"] = Old_Text[1];
                Result["Text3"] = Old_Text[2];
                Result["Text4"] = Old_Text[3];

                // 結果を返す
                return Result;
            }

            // 一時退避用
            Dictionary<string, string> SaveKey = new Dictionary<string, string>();
            Dictionary<string, string> SaveValue = new Dictionary<string, string>();
            // いくつあるか数える
            int count = 0;

            // count and SaveValue are not reset between the four texts, so placeholder numbers
            // stay unique within the whole call.
            try
            {
                // 各辞書に対して処理する
                for (int i = 0; i < Language.Length; i++)
                {
                    string OldText = Old_Text[i];
                    foreach (Dictionary<string, string> Pair in ConversionDic)
                    {
                        // Both lookups upper-case the language codes to match the upper-cased
                        // headers, so codes compare case-insensitively; a row lacking either
                        // column is skipped for this text.
                        if (Pair.ContainsKey(Language[i].ToUpper()) && Pair.ContainsKey(LanguageN.ToUpper()))
                        {
                            // An empty native cell would make Replace throw, so that row converts
                            // nothing.
                            if (Pair[LanguageN.ToUpper()] != "" && OldText.IndexOf(Pair[LanguageN.ToUpper()]) >= 0)
                            {
                                OldText = OldText.Replace(Pair[LanguageN.ToUpper()], "@@" + count + "@@");

                                SaveKey["@@" + count + "@@"] = Pair[LanguageN.ToUpper()];
                                SaveValue["@@" + count + "@@"] = Pair[Language[i].ToUpper()];

                                count++;
                            }
                        }
                    }
                    // もし、抜き出し置き換えを行っていたら、
                    if (count > 0)
                    {
                        // 抜き出した変数を戻す時に、置き換え
                        foreach (KeyValuePair<string, string> Pair in SaveValue)
                        {
                            OldText = OldText.Replace(Pair.Key, Pair.Value);
                        }
                    }
                    // If an exception occurs, texts at earlier indexes keep their conversions,
                    // while the current and later texts are returned as received.
                    Old_Text[i] = OldText;
                }
            }
            catch (Exception)
            {
            }

            // 結果を格納して返す
            Result["Text1"] = Old_Text[0];
            Result["Text2"] = Old_Text[1];
            Result["Text3"] = Old_Text[2];
            Result["Text4"] = Old_Text[3];
            return Result;
        }

        /// <summary>
        /// The four texts are returned as received; only the reads can fail, throwing when a key is
        /// missing.
        /// </summary>
        public Dictionary<string, object> PostTranslation(Dictionary<string, object> Message)
        {
            Dictionary<string, object> Result = new Dictionary<string, object>();

            string Old_Text1 = (string)Message["Text1"];
            string Old_Text2 = (string)Message["Text2"];
            string Old_Text3 = (string)Message["Text3"];
            string Old_Text4 = (string)Message["Text4"];

            string LanguageN = (string)Message["LanguageNative"];
            string Language1 = (string)Message["Language1"];
            string Language2 = (string)Message["Language2"];
            string Language3 = (string)Message["Language3"];
            string Language4 = (string)Message["Language4"];



            Result["Text1"] = Old_Text1;
            Result["Text2"] = Old_Text2;
            Result["Text3"] = Old_Text3;
            Result["Text4"] = Old_Text4;

            return Result;
        }

        /// <summary>
        /// Loads the conversion file whose path is stored in ConfigData. The first line supplies
        /// the column names and each later line becomes one row dictionary.
        /// </summary>
        void LoadDictionary1(string filename)
        {
            try
            {
                // 辞書本体
                ConversionDic.Clear();

                // Because the list is cleared first, a missing key or missing file leaves it
                // empty, and PreTranslation then passes texts through unchanged.
                if (ConfigData.ContainsKey("Dictionary1Name"))
                {
                    if (File.Exists((string)ConfigData["Dictionary1Name"]))
                    {
                        // ファイル名から辞書をopen
                        using (StreamReader sr = new StreamReader(
                            new System.IO.FileStream((string)ConfigData["Dictionary1Name"], FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
                        {
                            string header = sr.ReadLine();
                            // An empty file has no header line and gets a single empty column
                            // name.
                            string[] headers = header == null ? new string[] { "" } : header.Split(',');
                            while (sr.EndOfStream == false)
                            {
                                string[] work_array = sr.ReadLine().Split(',');

                                // Lines with fewer than two cells are skipped; a blank line, for
                                // example, splits into one empty cell.
                                if (work_array.Length >= 2)
                                {
                                    if (work_array.Length > headers.Length)
                                    {
                                        // Cells beyond the header count are dropped; a shorter row
                                        // maps only the leading headers, so its missing columns
                                        // make PreTranslation skip it for those languages.
                                        Array.Resize(ref work_array, headers.Length);
                                    }

                                    Dictionary<string, string> newDic = new Dictionary<string, string>();
                                    for (int i = 0; i < work_array.Length; i++)
                                    {
                                        // If two headers share a name, the later column's cell
                                        // overwrites the earlier one.
                                        newDic[headers[i].ToUpper()] = work_array[i];
                                    }
                                    ConversionDic.Add(newDic);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Loads the replace file whose path is stored in ConfigData. It has no header line, and
        /// each line maps its first cell to its second.
        /// </summary>
        void LoadDictionary2(string filename)
        {
            try
            {
                // 辞書本体
                ReplaceDic.Clear();

                if (ConfigData.ContainsKey("Dictionary2Name"))
                {
                    if (File.Exists((string)ConfigData["Dictionary2Name"]))
                    {
                        // ファイル名から辞書をopen
                        using (StreamReader sr = new StreamReader(
                            new System.IO.FileStream((string)ConfigData["Dictionary2Name"], FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
                        {
                            while (sr.EndOfStream == false)
                            {
                                // The split is a plain comma split with no quoting, so a term
                                // cannot contain a comma.
                                string[] work_array = sr.ReadLine().Split(',');

                                if (work_array.Length >= 2)
                                {
                                    // Third and later cells on a line are ignored.
                                    ReplaceDic[work_array[0]] = work_array[1];
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
        }
    }
}
