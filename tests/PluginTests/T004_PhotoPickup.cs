/*
 * Checks the photo pickup plugin from the P004 assembly. It scans recognized text for keywords
 * from a CSV of keyword and image path, and for the names of image files in a cache folder. The
 * matching picture is shown in the plugin's image window, ci. Settings and the window size are
 * saved on onTerminate and read back by the next load. Pictures are removed either by the clear
 * mode or, in time mode, a set number of seconds after UpdateText reports fixed text. onEnabled
 * and onDisabled show and hide the window.
 */
extern alias P004;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;
using PhotoConfig = P004::Plugin_MTGCard.ConfigWindow;
using PhotoPlugin = P004::Plugin_PhotoPickup.PluginFunction;

namespace PluginTests
{
    public class T004_PhotoPickup
    {
        /// <summary>
        /// The config object is passed as the plugin's saved settings, named "Plugin_PhotoPickup",
        /// so a test can start from given settings without opening the dialog.
        /// </summary>
        static PhotoPlugin Load(string dir, object config = null) => TestSupport.Load<PhotoPlugin>(dir, "Plugin_PhotoPickup", config);

        static string Say(PhotoPlugin pf, string text) => pf.PostRecognition(new Dictionary<string, object> { ["Text"] = text });

        // 辞書 (夕日 → 赤) とキャッシュ (りんご = 緑) を持つ有効なプラグイン
        static PhotoPlugin Enabled(string dir, bool clearByTime = false)
        {
            Directory.CreateDirectory(Path.Combine(dir, "cache"));
            string red = TestSupport.ImageFile(Path.Combine(dir, "red.png"), Color.Red);
            TestSupport.ImageFile(Path.Combine(dir, "cache", "りんご.png"), Color.Lime);
            File.WriteAllText(Path.Combine(dir, "photos.csv"), "夕日," + red + "\n");
            // ClearMode_Clear and ClearMode_Time are always given opposite values. RemainTimer is
            // one second, which keeps the time-mode wait short.
            var pf = Load(dir, new { CardDicName = Path.Combine(dir, "photos.csv"), CacheDir = Path.Combine(dir, "cache"), ClearMode_Clear = !clearByTime, ClearMode_Time = clearByTime, RemainTimer = "1" });
            pf.onEnabled(new Dictionary<string, object>());
            return pf;
        }

        [Fact]
        public void SettingsAndWindowSizeRoundTrip()
        {
            string dir = TestSupport.TempDir();
            string red = TestSupport.ImageFile(Path.Combine(dir, "red.png"), Color.Red);
            File.WriteAllText(Path.Combine(dir, "photos.csv"), "夕日," + red + "\n");
            var pf = Load(dir);
            pf.onEnabled(new Dictionary<string, object>());
            TestSupport.WhenDialogOpens(f =>
            {
                var cw = (PhotoConfig)f;
                // The dialog handler sets every field and returns OK so that all of them are
                // saved.
                cw.CardDicName.Text = Path.Combine(dir, "photos.csv"); cw.CacheDir.Text = dir; cw.ClearMode_Clear.Checked = true; cw.RemainTimer.Text = "7";
                return DialogResult.OK;
            });
            pf.onRequestConfigWindow();
            Say(pf, "夕日");
            Assert.Equal(Color.Red.ToArgb(), TestSupport.Argb(pf.ci.CardImageView.Image));
            // The size is changed after configuration, so the size restored below can come only
            // from what onTerminate saves.
            pf.ci.Size = new Size(260, 330);
            pf.onTerminate(new Dictionary<string, object>());

            var again = Load(dir);
            Assert.Equal(new Size(260, 330), again.ci.Size);
            object[] shown = null;
            TestSupport.WhenDialogOpens(f => { var cw = (PhotoConfig)f; shown = new object[] { cw.CardDicName.Text, cw.CacheDir.Text, cw.ClearMode_Clear.Checked, cw.ClearMode_Time.Checked, cw.RemainTimer.Text }; return DialogResult.Cancel; });
            again.onRequestConfigWindow();
            // The dialog shows the saved values: the dictionary path, the cache folder, clear mode
            // on, time mode off, and "7".
            Assert.Equal(new object[] { Path.Combine(dir, "photos.csv"), dir, true, false, "7" }, shown);
            again.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void KeywordOrCacheFileNameShowsItsPictureOnce()
        {
            var pf = Enabled(TestSupport.TempDir());
            // PostRecognition returns the text unchanged; finding a keyword only changes the
            // picture.
            Assert.Equal("きれいな夕日です", Say(pf, "きれいな夕日です"));
            Image first = pf.ci.CardImageView.Image;
            Assert.Equal(Color.Red.ToArgb(), TestSupport.Argb(first));
            Say(pf, "また夕日");
            // A second match for the same keyword keeps the very same Image object, so the picture
            // is not loaded again.
            Assert.Same(first, pf.ci.CardImageView.Image);
            // りんご is not in the CSV. It matches the cache file name りんご.png, and that file's green
            // picture is shown.
            Assert.Equal("りんごを食べた", Say(pf, "りんごを食べた"));
            Assert.Equal(Color.Lime.ToArgb(), TestSupport.Argb(pf.ci.CardImageView.Image));
            Say(pf, "何もない");
            // Text with no keyword leaves the last picture on screen.
            Assert.Equal(Color.Lime.ToArgb(), TestSupport.Argb(pf.ci.CardImageView.Image));
            pf.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void FixedTextClearsThePictureAfterTheSetSeconds()
        {
            var pf = Enabled(TestSupport.TempDir(), clearByTime: true);
            Say(pf, "夕日");
            // In time mode, fixed text starts the countdown. The picture is still there right
            // after the call and must be gone within four seconds, with RemainTimer set to 1.
            pf.UpdateText(new Dictionary<string, object> { ["TextFixed"] = true, ["ShowCaptionMode"] = 0 });
            Assert.NotNull(pf.ci.CardImageView.Image);
            Assert.True(TestSupport.WaitFor(() => pf.ci.CardImageView.Image == null, 4000));
            // After the timed clear, the same keyword shows its picture again.
            Say(pf, "夕日");
            Assert.NotNull(pf.ci.CardImageView.Image);
            pf.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void EnableShowsDisableHidesAndClosingByHandHides()
        {
            var pf = Load(TestSupport.TempDir());
            pf.onEnabled(new Dictionary<string, object>());
            Assert.True(pf.ci.Visible);
            pf.onDisabled(new Dictionary<string, object>());
            Assert.False(pf.ci.Visible);
            pf.onEnabled(new Dictionary<string, object>());
            // Closing the window by hand only hides it. It stays undisposed, so the next onEnabled
            // can show the same form.
            pf.ci.Close();
            Assert.False(pf.ci.Visible);
            Assert.False(pf.ci.IsDisposed);
            pf.onEnabled(new Dictionary<string, object>());
            Assert.True(pf.ci.Visible);
            pf.onTerminate(new Dictionary<string, object>());
        }
    }
}
