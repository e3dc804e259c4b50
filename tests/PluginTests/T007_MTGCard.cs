/*
 * Checks the MTG card plugin against a local HTTP server. Card names are looked up from a keyword
 * CSV, searched at the configured URL with the chosen language, and the picture is shown in ci.
 * The picture is saved in the cache folder under the card name, so a later load shows it without a
 * request. A failed search (HTTP 500) is not retried, while an empty answer or a server that
 * cannot be reached clears the picture and is tried again. The clear modes, window size, show and
 * hide, and the dialog settings are checked as well.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Plugin_MTGCard;
using Xunit;

namespace PluginTests
{
    public class T007_MTGCard
    {
        static PluginFunction Load(string dir, object config = null) => TestSupport.Load<PluginFunction>(dir, "Plugin_MTGCard", config);

        static string Say(PluginFunction pf, string text) => pf.PostRecognition(new Dictionary<string, object> { ["Text"] = text });

        /// <summary>
        /// Each call writes a solid-colour image into a new temporary folder and returns the file
        /// bytes for the server to send.
        /// </summary>
        static byte[] Png(Color color)
        {
            string path = TestSupport.ImageFile(Path.Combine(TestSupport.TempDir(), "i.png"), color);
            return File.ReadAllBytes(path);
        }

        // カード検索の代わり: answer が null なら Lightning Bolt の英語/日本語画像を返す
        sealed class CardServer : IDisposable
        {
            /// <summary>
            /// The listener can handle requests on other threads, so every use of Requests is
            /// locked.
            /// </summary>
            public readonly List<string> Requests = new List<string>();
            public int Status = 200;
            public string Cards;
            readonly HttpListener http;
            public readonly string Url;

            public CardServer()
            {
                // Url is filled in through the out argument before any request arrives, so the
                // handler can build absolute image links from it. Any path other than the two PNGs
                // gets the JSON answer with the current Status.
                http = TestSupport.Serve(r =>
                {
                    lock (Requests) Requests.Add(r.Url.PathAndQuery);
                    if (r.Url.AbsolutePath == "/en.png") return (200, "image/png", Png(Color.Red));
                    if (r.Url.AbsolutePath == "/ja.png") return (200, "image/png", Png(Color.Blue));
                    // When Cards is null, the answer is a single Lightning Bolt card: the English
                    // picture is red and its Japanese foreign entry's picture is blue.
                    string cards = Cards ?? "[{\"name\":\"Lightning Bolt\",\"imageUrl\":\"" + Url + "en.png\",\"foreignNames\":[{\"language\":\"Japanese\",\"name\":\"稲妻\",\"imageUrl\":\"" + Url + "ja.png\"}]}]";
                    return (Status, "application/json", Encoding.UTF8.GetBytes("{\"cards\":" + cards + "}"));
                }, out Url);
            }

            public int Count { get { lock (Requests) return Requests.Count; } }
            public void Dispose() => http.Close();
        }

        static PluginFunction Enabled(string dir, string searchUrl, string language = "japanese", bool clearByTime = false, string cards = "稲妻,Lightning Bolt\n")
        {
            File.WriteAllText(Path.Combine(dir, "cards.csv"), cards);
            // Each CSV line maps a keyword to a card name. The search language and the search URL
            // are given as saved settings.
            var pf = Load(dir, new { CardDicName = Path.Combine(dir, "cards.csv"), CacheDir = Path.Combine(dir, "cache"), SearchLanguage = language, ClearMode_Clear = !clearByTime, ClearMode_Time = clearByTime, RemainTimer = "1", CardSearchURL = searchUrl });
            pf.onEnabled(new Dictionary<string, object>());
            return pf;
        }

        [Fact]
        public void SettingsAndWindowSizeRoundTrip()
        {
            string dir = TestSupport.TempDir();
            var pf = Load(dir);
            TestSupport.WhenDialogOpens(f =>
            {
                var cw = (ConfigWindow)f;
                // The dictionary path need not exist, but the cache folder is created once the
                // dialog is confirmed, as the next assertion checks.
                cw.CardDicName.Text = "/x/cards.csv"; cw.CacheDir.Text = Path.Combine(dir, "c2"); cw.SearchLanguage.Text = "German";
                cw.ClearMode_Clear.Checked = true; cw.RemainTimer.Text = "5";
                return DialogResult.OK;
            });
            pf.onRequestConfigWindow();
            Assert.True(Directory.Exists(Path.Combine(dir, "c2")));
            pf.ci.Size = new Size(250, 340);
            pf.onTerminate(new Dictionary<string, object>());

            var again = Load(dir);
            Assert.Equal(new Size(250, 340), again.ci.Size);
            object[] shown = null;
            TestSupport.WhenDialogOpens(f => { var cw = (ConfigWindow)f; shown = new object[] { cw.CardDicName.Text, cw.CacheDir.Text, cw.SearchLanguage.Text, cw.ClearMode_Clear.Checked, cw.ClearMode_Time.Checked, cw.RemainTimer.Text }; return DialogResult.Cancel; });
            again.onRequestConfigWindow();
            Assert.Equal(new object[] { "/x/cards.csv", Path.Combine(dir, "c2"), "German", true, false, "5" }, shown);
        }

        [Fact]
        public void KeywordShowsTheCardInTheSearchLanguageAndCachesIt()
        {
            using (var server = new CardServer())
            {
                string dir = TestSupport.TempDir();
                var pf = Enabled(dir, server.Url + "v1/cards");
                Assert.Equal("稲妻を唱える", Say(pf, "稲妻を唱える"));
                // The search runs in the background, so the test waits for the picture instead of
                // expecting it right after PostRecognition.
                Assert.True(TestSupport.WaitFor(() => pf.ci.CardImageView.Image != null));
                Assert.Equal(Color.Blue.ToArgb(), TestSupport.Argb(pf.ci.CardImageView.Image));
                // The card name is URL-escaped and the language is sent as configured. The
                // Japanese foreign image is the one shown.
                Assert.Equal("/v1/cards?name=Lightning%20Bolt&language=japanese", server.Requests[0]);
                string cached = Path.Combine(dir, "cache", "Lightning Bolt.jpg");
                // The cache file is saved under the English card name with a .jpg extension;
                // waiting for a non-zero length avoids reading a half-written file.
                Assert.True(TestSupport.WaitFor(() => File.Exists(cached) && new FileInfo(cached).Length > 0));
                pf.onTerminate(new Dictionary<string, object>());

                int requests = server.Count;
                var again = Enabled(dir, server.Url + "v1/cards");
                Say(again, "稲妻");
                Assert.Equal(Color.Blue.ToArgb(), TestSupport.Argb(again.ci.CardImageView.Image));
                // The unchanged request count shows that the second load found the picture in the
                // cache.
                Assert.Equal(requests, server.Count);
                again.onTerminate(new Dictionary<string, object>());

                // A name with a space after the comma finds the cache saved under the trimmed
                // name, and a cache file that is no picture is fetched again.
                string spaced = TestSupport.TempDir();
                Directory.CreateDirectory(Path.Combine(spaced, "cache"));
                File.Copy(cached, Path.Combine(spaced, "cache", "Lightning Bolt.jpg"));
                File.WriteAllText(Path.Combine(spaced, "cache", "Giant Growth.jpg"), "broken");
                // The space after the comma is trimmed before the name is looked up, and Giant
                // Growth's cache file holds text rather than a picture.
                var trimmed = Enabled(spaced, server.Url + "v1/cards", cards: "稲妻, Lightning Bolt\n巨大化,Giant Growth\n");
                Say(trimmed, "稲妻");
                Assert.Equal(Color.Blue.ToArgb(), TestSupport.Argb(trimmed.ci.CardImageView.Image));
                Assert.Equal(requests, server.Count);
                Say(trimmed, "巨大化");
                // A cache file that cannot be read as a picture leads to a new search for that
                // card, recorded at the index right after the earlier requests.
                Assert.True(TestSupport.WaitFor(() => server.Count > requests && server.Requests[requests] == "/v1/cards?name=Giant%20Growth&language=japanese"));
                trimmed.onTerminate(new Dictionary<string, object>());

                // French has no foreign entry for this card, so the English image (red) is used.
                var english = Enabled(TestSupport.TempDir(), server.Url + "v1/cards", language: "French");
                Say(english, "稲妻");
                Assert.True(TestSupport.WaitFor(() => english.ci.CardImageView.Image != null));
                Assert.Equal(Color.Red.ToArgb(), TestSupport.Argb(english.ci.CardImageView.Image));
                english.onTerminate(new Dictionary<string, object>());
            }
        }

        [Fact]
        public void FailedSearchesShowNothingAndEmptyOrNoAnswerRetries()
        {
            using (var server = new CardServer { Status = 500 })
            {
                var pf = Enabled(TestSupport.TempDir(), server.Url + "v1/cards");
                Say(pf, "稲妻");
                Assert.True(TestSupport.WaitFor(() => server.Count == 1));
                Say(pf, "稲妻");
                System.Threading.Thread.Sleep(300);
                // After the failed search, the same keyword does not query the server again, and
                // no picture is shown.
                Assert.Equal(1, server.Count);
                Assert.Null(pf.ci.CardImageView.Image);
                pf.onTerminate(new Dictionary<string, object>());

                server.Status = 200;
                server.Cards = "[]";
                var empty = Enabled(TestSupport.TempDir(), server.Url + "v1/cards");
                empty.ci.CardImageView.Image = new Bitmap(2, 2);
                Say(empty, "稲妻");
                // An answer with no cards clears the picture that was set by hand before.
                Assert.True(TestSupport.WaitFor(() => empty.ci.CardImageView.Image == null));
                Say(empty, "稲妻");
                // The same server is still counting. One failed search plus two empty answers make
                // three requests, so an empty answer does not stop a second search.
                Assert.True(TestSupport.WaitFor(() => server.Count == 3));
                empty.onTerminate(new Dictionary<string, object>());
            }
            // FreePort gives a port with no listener on it, so the request fails to connect, and
            // the picture is still cleared.
            var offline = Enabled(TestSupport.TempDir(), "http://127.0.0.1:" + TestSupport.FreePort() + "/v1/cards");
            offline.ci.CardImageView.Image = new Bitmap(2, 2);
            Say(offline, "稲妻");
            Assert.True(TestSupport.WaitFor(() => offline.ci.CardImageView.Image == null));
            offline.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void TimeModeClearsAndWindowShowsAndHides()
        {
            using (var server = new CardServer())
            {
                var pf = Enabled(TestSupport.TempDir(), server.Url + "v1/cards", clearByTime: true);
                Assert.True(pf.ci.Visible);
                Say(pf, "稲妻");
                Assert.True(TestSupport.WaitFor(() => pf.ci.CardImageView.Image != null));
                pf.UpdateText(new Dictionary<string, object> { ["TextFixed"] = true, ["ShowCaptionMode"] = 0 });
                // In time mode, the fixed-text update clears the picture within four seconds, with
                // RemainTimer set to 1.
                Assert.True(TestSupport.WaitFor(() => pf.ci.CardImageView.Image == null, 4000));

                pf.onDisabled(new Dictionary<string, object>());
                Assert.False(pf.ci.Visible);
                TestSupport.WhenDialogOpens(f =>
                {
                    // The ShowImageWindow button in the config dialog brings the hidden image
                    // window back, even after onDisabled and with the dialog then cancelled.
                    f.Controls.Find("ShowImageWindow", true).OfType<Button>().Single().PerformClick();
                    return DialogResult.Cancel;
                });
                pf.onRequestConfigWindow();
                Assert.True(pf.ci.Visible);
                pf.onTerminate(new Dictionary<string, object>());
            }
        }
    }
}
