/*
 * Shows a Magic: The Gathering card picture for text that comes in through PostRecognition. onLoad
 * must run first: it sets defaults, replaces them with the saved JSON settings, sizes the picture
 * window, builds the phrase-to-card dictionary from a CSV file, and creates the clear timer,
 * config window and HTTP client that later calls use. PostRecognition looks for a dictionary key
 * inside the text and passes the mapped card name to SearchPict, which fills the picture from the
 * cache folder or from the card web API and then caches the downloaded bytes. UpdateText arms
 * ClearTimer so the picture is removed some seconds after text is fixed, and onTerminate writes
 * ConfigData back and disposes the windows and timer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Windows.Forms;


namespace Plugin_MTGCard
{
    public class PluginFunction
    {
        /// <summary>
        /// Created together with this object, before onLoad runs; its window handle may not exist
        /// yet, which is why each cross-thread update checks IsHandleCreated first.
        /// </summary>
        public CardImage ci = new CardImage();

        public String Plugin_ID = "E115C900-1FB6-4BC7-812A-85273E362DF3";
        public String Plugin_Name = "Magic: The Gathering カード支援 v1.1";
        public String Plugin_Tag = "Plugin_MTGCard";
        /// <summary>
        /// Set from the caller's message in onLoad; the settings file and the default cache folder
        /// both live in this folder.
        /// </summary>
        private String ConfigPath = "";
        private String PluginPath = "";

        /// <summary>
        /// Settings by name. Values set in code are strings and bools, but after a reload from
        /// JSON, Newtonsoft gives numbers back as long, so numeric settings are read through
        /// ToString.
        /// </summary>
        Dictionary<String, Object> ConfigData = new Dictionary<String, Object>();
        /// <summary>
        /// Maps a phrase searched for in recognized text to the card name sent to the API, one
        /// entry per CSV line.
        /// </summary>
        Dictionary<String, String> ReplaceDic = new Dictionary<String, String>();


        //******************************************************************************

        public ConfigWindow cw;

        /// <summary>
        /// Created in onLoad and shared by every SearchPict request.
        /// </summary>
        private HttpClient netclient;
        public void onLoad(Dictionary<String, Object> Message)
        {
            // Both keys must be present and hold strings; a missing key throws before anything
            // else is set up.
            ConfigPath = (string)Message["ConfigFolder"];
            PluginPath = (string)Message["PluginFolder"];

            //初期化項目
            ConfigData["set"] = "";
            ConfigData["CardDicName"] = "";
            ConfigData["CacheDir"] = System.IO.Path.Combine(ConfigPath, "MTGCache");
            ConfigData["SearchLanguage"] = "japanese";
            ConfigData["ClearMode_Clear"] = false;
            ConfigData["ClearMode_Time"] = true;
            ConfigData["RemainTimer"] = "2";
            ConfigData["ImageWidth"] = "200";
            ConfigData["ImageHeight"] = "300";

            // The callback runs on a thread-pool thread, so the picture is cleared through Invoke
            // on the window's thread, and only when the window has a handle, since Invoke needs
            // one. Resetting LoadedCardQuery lets the next matching recognition show the same card
            // again.
            ClearTimer = new System.Threading.Timer(et =>
            {
                if (ci.IsHandleCreated)
                {
                    ci.Invoke((Action)delegate ()
                    {
                        ci.CardImageView.Image = null;
                    });
                }

                LoadedCardQuery = "";

            });
            // Keeps the timer idle until UpdateText gives it a due time.
            ClearTimer.Change(Timeout.Infinite, Timeout.Infinite);
            //*****************************************************************

            cw = new ConfigWindow(this);

            try
            {
                string jsonfilename = System.IO.Path.Combine(ConfigPath, Plugin_Tag + ".config");
                if (File.Exists(jsonfilename))
                {
                    using (StreamReader r = new StreamReader(jsonfilename, Encoding.UTF8))
                    {
                        string json = r.ReadToEnd();
                        // Replaces the whole dictionary, so the defaults above survive only if the
                        // saved file also has them; this is why later reads check ContainsKey.
                        ConfigData = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
                    }
                }

                cw.CardDicName.Text = ConfigData.ContainsKey("CardDicName") ? (string)ConfigData["CardDicName"] : "";

                // onTerminate saves the size as ints, which come back from JSON as long, so the
                // values are turned into text and parsed rather than cast.
                string imageHeight = ConfigData.ContainsKey("ImageHeight") ? ConfigData["ImageHeight"].ToString() : "300";
                string imageWidth = ConfigData.ContainsKey("ImageWidth") ? ConfigData["ImageWidth"].ToString() : "200";


                int h = 300;
                int w = 200;
                int.TryParse(imageWidth, out w);
                int.TryParse(imageHeight, out h);

                // With the defaults the window is 200 wide and 300 high.
                ci.Height = h;
                ci.Width = w;


                // LoadDictionary2 reads the path from ConfigData["CardDicName"].
                LoadDictionary2(cw.CardDicName.Text);

            }
            catch (Exception ex)
            {
                // Errors here only go to the console; loading continues with whatever settings
                // were in place when the failure happened.
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + ex.Message);
            }


            //ネットウェイクアップ
            try
            {
                // The five-second timeout bounds each API and image request; ConnectionClose asks
                // for a fresh connection per request, and ExpectContinue false sends requests
                // without waiting for a 100-Continue reply.
                netclient = new HttpClient();
                netclient.DefaultRequestHeaders.ExpectContinue = false;
                netclient.DefaultRequestHeaders.ConnectionClose = true;
                netclient.Timeout = new TimeSpan(0, 0, 5);
            }
            catch (Exception ex)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + ex.Message);
            }

            try
            {
                // Makes sure the cache folder exists before SearchPict writes into it; a failure
                // is ignored, and later cache writes then fail and are skipped.
                if (!Directory.Exists((string)ConfigData["CacheDir"]))
                {
                    Directory.CreateDirectory((string)ConfigData["CacheDir"]);
                }
            }
            catch
            {

            }
        }

        public void onTerminate(Dictionary<String, Object> Message)
        {
            try
            {
                ci.Close();
                // The window's current size is stored so onLoad can restore it on the next start.
                ConfigData["ImageWidth"] = ci.Width;
                ConfigData["ImageHeight"] = ci.Height;

            }
            catch (Exception ex)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + ex.Message);
            }

            //設定データの保存

            try
            {
                // The whole dictionary is written, including keys that only came from the loaded
                // file, such as CardSearchURL.
                string txt = JsonConvert.SerializeObject(ConfigData);

                // Opened with append false, so the previous settings file is overwritten.
                using (StreamWriter w = new StreamWriter(System.IO.Path.Combine(ConfigPath, Plugin_Tag + ".config"), false, Encoding.UTF8))
                {
                    w.Write(txt);
                    w.Close();
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine("-------------------------------------");
                Console.WriteLine("■エラー：" + ex.Message);
            }
            // Disposed only after the size has been read from ci and the settings have been
            // written.
            ClearTimer.Dispose();
            cw.Dispose();
            ci.Dispose();
        }

        public void onRequestConfigWindow()
        {
            // The plugin name is shown in the dialog's version label.
            cw.Version.Text = Plugin_Name;

            // Each field falls back to what the dialog already shows when the key is missing from
            // the loaded settings.
            cw.CardDicName.Text = ConfigData.ContainsKey("CardDicName") ? (string)ConfigData["CardDicName"] : cw.CardDicName.Text;
            cw.CacheDir.Text = ConfigData.ContainsKey("CacheDir") ? (string)ConfigData["CacheDir"] : cw.CacheDir.Text;
            cw.SearchLanguage.Text = ConfigData.ContainsKey("SearchLanguage") ? (string)ConfigData["SearchLanguage"] : cw.SearchLanguage.Text;

            cw.ClearMode_Clear.Checked = ConfigData.ContainsKey("ClearMode_Clear") ? (bool)ConfigData["ClearMode_Clear"] : cw.ClearMode_Clear.Checked;
            cw.ClearMode_Time.Checked = ConfigData.ContainsKey("ClearMode_Time") ? (bool)ConfigData["ClearMode_Time"] : cw.ClearMode_Time.Checked;
            try
            {

                // A RemainTimer value that is not a string makes the cast throw; the empty catch
                // then leaves the box as it was.
                cw.RemainTimer.Text = ConfigData.ContainsKey("RemainTimer") ? (string)ConfigData["RemainTimer"] : cw.RemainTimer.Text;
            }
            catch
            {

            }

            // Settings change only on OK. On Cancel, ConfigData and the loaded dictionary stay as
            // they were, and the next opening refills the boxes from ConfigData.
            if (cw.ShowDialog() == DialogResult.OK)
            {


                //設定項目の保存
                ConfigData["CardDicName"] = cw.CardDicName.Text;
                ConfigData["CacheDir"] = cw.CacheDir.Text;
                ConfigData["SearchLanguage"] = cw.SearchLanguage.Text;

                ConfigData["ClearMode_Clear"] = cw.ClearMode_Clear.Checked;
                ConfigData["ClearMode_Time"] = cw.ClearMode_Time.Checked;
                ConfigData["RemainTimer"] = cw.RemainTimer.Text;

                // Runs after the chosen path has been stored in ConfigData, so the dictionary is
                // rebuilt from the new file.
                LoadDictionary2(cw.CardDicName.Text);

                try
                {
                    if (!Directory.Exists((string)ConfigData["CacheDir"]))
                    {
                        Directory.CreateDirectory((string)ConfigData["CacheDir"]);
                    }
                }
                catch
                {

                }


            }

        }


        public void onEnabled(Dictionary<String, Object> Message)
        {
            try
            {
                // Enabling the plugin brings the card window back on screen.
                ci?.Show();
            }
            catch
            {
            }
        }

        public void onDisabled(Dictionary<String, Object> Message)
        {
            try
            {
                // The window is hidden, not disposed, so onEnabled can show the same instance
                // again.
                ci?.Hide();
            }
            catch
            {

            }
        }


        public void onTrigger(Dictionary<String, Object> Message)
        {
        }

        /// <summary>
        /// ReplaceDic is cleared first, so a missing or unreadable file leaves it empty, and
        /// PostRecognition then does no lookup at all.
        /// </summary>
        private void LoadDictionary2(String filename)
        {
            try
            {
                ReplaceDic.Clear();


                if (ConfigData.ContainsKey("CardDicName"))
                {
                    if (File.Exists((string)ConfigData["CardDicName"]))
                    {
                        // FileShare.ReadWrite lets the file be read while another program has it
                        // open for writing.
                        using (StreamReader sr = new StreamReader(new FileStream((string)ConfigData["CardDicName"], FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.UTF8))
                        {
                            while (!sr.EndOfStream)
                            {
                                String line = sr.ReadLine();
                                // Each line is split on commas and only the first two fields
                                // count; for example, "bolt,Lightning Bolt,x" maps bolt to
                                // Lightning Bolt. Lines without a comma are skipped, and a
                                // repeated key keeps the value from its last line.
                                String[] d = line.Split(new char[] { ',' });

                                if (d.Length >= 2)
                                {
                                    ReplaceDic[d[0]] = d[1];
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }



        /// <summary>
        /// The untrimmed card name last passed to SearchPict. PostRecognition skips a search when
        /// the new name equals it, and the timer and the error path reset it to empty.
        /// </summary>
        private String LoadedCardQuery = "";


        public void UpdateText(Dictionary<String, Object> Message)
        {
            // Message must hold TextFixed as a bool and a ShowCaptionMode entry; a missing key
            // throws.
            Boolean textFixed = (Boolean)Message["TextFixed"];

            int ShowCaptionMode = 0;
            Int32.TryParse(Message["ShowCaptionMode"].ToString(), out ShowCaptionMode);


            // Only fixed text in by-time mode arms the timer; in not-clear mode the picture stays
            // until another card replaces it.
            if (textFixed && ConfigData.ContainsKey("ClearMode_Time") && (Boolean)ConfigData["ClearMode_Time"])
            {
                String t = ConfigData.ContainsKey("RemainTimer") ? (String)ConfigData["RemainTimer"] : "10";

                int r = 10;

                Int32.TryParse(t, out r);

                // One-shot: RemainTimer "10" gives 10 * 1000 = 10000 ms and no repeat. Each fixed
                // text restarts the countdown from the full time.
                ClearTimer.Change(r * 1000, Timeout.Infinite);
            }
        }

        private System.Threading.Timer ClearTimer;


        /// <summary>
        /// Returns the recognized text unchanged; the card lookup is a side effect.
        /// </summary>
        public String PostRecognition(Dictionary<String, Object> Message)
        {
            String recognition = (String)Message["Text"];

            String search = "";
            if (ReplaceDic.Count > 0)
            {
                try
                {

                    foreach (KeyValuePair<String, String> pair in ReplaceDic)
                    {
                        if (recognition.IndexOf(pair.Key) >= 0)
                        {
                            search = pair.Value;
                            break;
                        }

                    }

                }
                catch (Exception ex)
                {

                }


                // When nothing matched, search is empty and SearchPict does nothing, so the
                // pending clear is stopped but the current picture stays.
                if (LoadedCardQuery != search)
                {
                    // Stops a pending clear so it cannot wipe out the picture about to be loaded.
                    ClearTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    SearchPict(search);
                }


            }
            return recognition;
        }


        /// <summary>
        /// Being async void, it runs on the caller's thread up to the first await, so a cache hit
        /// is shown before PostRecognition returns. Errors after the awaits are caught in here.
        /// </summary>
        private async void SearchPict(String CardQuery)
        {


            if (!String.IsNullOrEmpty(CardQuery))
            {
                // Recorded before any lookup, so a repeat recognition of the same card during a
                // download does not start a second one.
                LoadedCardQuery = CardQuery;
                // The cache is looked up under the same trimmed name that it is written under.
                CardQuery = CardQuery.Trim();

                // The cache file is the trimmed card name plus .jpg inside CacheDir.
                if (File.Exists(System.IO.Path.Combine((String)ConfigData["CacheDir"], CardQuery + ".jpg")))
                {
                    try
                    {
                        if (ci.IsHandleCreated)
                        {
                            ci.Invoke((Action)delegate ()
                            {
                                ci.CardImageView.Image = Image.FromFile(System.IO.Path.Combine((String)ConfigData["CacheDir"], CardQuery + ".jpg"));
                            });
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        // A cache file that cannot be read as a picture is fetched again below.
                    }
                }






                // A CardSearchURL entry in the saved settings overrides the base address. Name and
                // language are appended as query parameters, for example ?name=Lightning
                // Bolt&language=japanese.
                var uri = new Uri((ConfigData.ContainsKey("CardSearchURL") ? (string)ConfigData["CardSearchURL"] : "https://api.magicthegathering.io/v1/cards") + "?name=" + CardQuery + "&language=" + (string)ConfigData["SearchLanguage"]).ToString();

                try
                {


                    // ConfigureAwait(false) lets the continuations run on a thread-pool thread, so
                    // every picture change below goes through ci.Invoke.
                    HttpResponseMessage response = await netclient.GetAsync(uri).ConfigureAwait(false);
                    var data = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    // Any status other than OK shows nothing and keeps both the old picture and
                    // LoadedCardQuery.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {

                        string imageUrl = "";
                        var dt = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(data);
                        if (dt.ContainsKey("cards"))
                        {
                            // Only the first card in the cards array is used; an empty array
                            // throws here and ends in the catch, which clears the picture.
                            var card = (JObject)((JArray)dt["cards"])[0];

                            if (card.ContainsKey("imageUrl"))
                            {
                                imageUrl = (string)card["imageUrl"];
                            }


                            // A foreignNames entry whose language matches SearchLanguage, ignoring
                            // case, replaces the default image URL. If several entries match, the
                            // last one wins; for example, SearchLanguage japanese matches an entry
                            // with language Japanese.
                            if (card.ContainsKey("foreignNames"))
                            {

                                foreach (var foreignName in (JArray)card["foreignNames"])
                                {
                                    if (((string)foreignName["language"]).ToLower() == ((string)ConfigData["SearchLanguage"]).ToLower())
                                    {
                                        imageUrl = (string)foreignName["imageUrl"];
                                    }
                                }


                            }
                        }

                        response.Dispose();
                        // With no image URL, nothing is shown or cached.
                        if (!String.IsNullOrEmpty(imageUrl))
                        {
                            var img = await netclient.GetAsync(imageUrl).ConfigureAwait(false);
                            var bin = await img.Content.ReadAsByteArrayAsync().ConfigureAwait(false);



                            // Invoke waits for the delegate to finish, so the stream is still open
                            // while the picture is decoded on the window's thread.
                            using (MemoryStream ms = new MemoryStream(bin))
                            {

                                if (ci.IsHandleCreated)
                                {
                                    ci.Invoke((Action)delegate ()
                                    {
                                        // The picture is copied, so it does not need the stream
                                        // that is closed after this block.
                                        using (Image loaded = Image.FromStream(ms))
                                        {
                                            ci.CardImageView.Image = new Bitmap(loaded);
                                        }
                                    });
                                }

                            }


                            try
                            {
                                // The downloaded bytes are stored unchanged under the trimmed
                                // name, so the next request for this card is served from disk. A
                                // failed write is ignored, and the picture stays shown.
                                using (FileStream fs = new FileStream(System.IO.Path.Combine((String)ConfigData["CacheDir"], CardQuery + ".jpg"), FileMode.Create))
                                {
                                    using (BinaryWriter bw = new BinaryWriter(fs))
                                    {
                                        bw.Write(bin);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                            }

                            return;
                        }
                    }

                }
                catch (Exception ex)
                {

                    // Any network, JSON or cast error clears the picture and resets
                    // LoadedCardQuery, so the same card can be tried again.
                    if (ci.IsHandleCreated)
                    {
                        ci.Invoke((Action)delegate ()
                        {
                            ci.CardImageView.Image = null;
                        });
                    }

                    LoadedCardQuery = "";

                    return;
                }

            }

        }
    }


}
