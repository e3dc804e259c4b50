/*
 * Checks the update notice plugin. On load it fetches a download page, reads version numbers from
 * its archive links and compares them with the running version. It then shows a dialog offering a
 * stable or development build, opens the chosen link on Yes and records the checked version in its
 * settings file. A script named xdg-open placed first on PATH logs every address it is asked to
 * open. Page serves the HTML from a local listener, and Load writes the page address into the
 * settings file before onLoad, so the check goes to that listener.
 */
extern alias P011;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;
using UpdatePlugin = P011::YNC_NeoPlugin.PluginFunction;

namespace PluginTests
{
    public class T011_UpdateNotice
    {
        /// <summary>
        /// One log shared by the whole class; tests that check it delete it first.
        /// </summary>
        static readonly string OpenLog = Path.Combine(TestSupport.TempDir(), "opened.txt");

        static T011_UpdateNotice()
        {
            // xdg-open の代わり: 開くよう頼まれたアドレスを書き残す
            string bin = TestSupport.TempDir();
            // The script appends its arguments, one line per call, so the test can read back the
            // opened address.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$*\" >> '" + OpenLog + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        static UpdatePlugin Load(string dir, string pageUrl, string version)
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // Written before onLoad, which reads DownloadPageURL from this file.
            File.WriteAllText(Path.Combine(dir, "UpdatePlugin.config"), JsonConvert.SerializeObject(new { DownloadPageURL = pageUrl }));
            var pf = new UpdatePlugin();
            pf.onLoad(new Dictionary<string, object> { ["ConfigFolder"] = dir, ["PluginFolder"] = dir, ["Version"] = version });
            return pf;
        }

        /// <summary>
        /// requested runs on every request, letting a test count fetches of the page.
        /// </summary>
        static HttpListener Page(string links, out string url, Action requested = null)
        {
            return TestSupport.Serve(r => { requested?.Invoke(); return (200, "text/html", Encoding.UTF8.GetBytes("<html>" + links + "</html>")); }, out url);
        }

        [Fact]
        public void NewerStableArchiveIsOfferedOnceAndYesOpensIt()
        {
            int requests = 0;
            // The relative link is resolved against the page address; the absolute link is the
            // 1.60b build.
            using (Page("<a href=\"files/Version1.50.zip\">a</a> <a href=\"http://127.0.0.1:1/(Version 1.60b).zip\">b</a>", out string url, () => requests++))
            {
                string dir = TestSupport.TempDir(), shown = null;
                // Removing the log lets the wait below see only this run's open.
                File.Delete(OpenLog);
                TestSupport.WhenDialogOpens(f => { shown = TestSupport.ShownText(f); return DialogResult.Yes; });
                var pf = Load(dir, url, "Version 1.00");
                Assert.True(TestSupport.WaitFor(() => File.Exists(OpenLog)));
                // Against 1.00 the stable 1.50 is offered, and its link is what Yes opens.
                Assert.Contains("安定板", shown);
                Assert.Contains("Version : 1.50", shown);
                Assert.Equal(url + "files/Version1.50.zip", File.ReadAllText(OpenLog).Trim());
                Assert.Equal(1.5, pf.CheckedVer);
                pf.onTerminate(new Dictionary<string, object>());

                // After terminate the settings file holds CheckedVer 1.5 as a number.
                var config = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(Path.Combine(dir, "UpdatePlugin.config")));
                Assert.Equal(1.5, (double)config["CheckedVer"]);
                shown = null;
                TestSupport.WhenDialogOpens(f => { shown = TestSupport.ShownText(f); return DialogResult.Yes; });
                var again = new UpdatePlugin();
                again.onLoad(new Dictionary<string, object> { ["ConfigFolder"] = dir, ["PluginFolder"] = dir, ["Version"] = "Version 1.00" });
                // The second instance fetches the page again, but with 1.5 already checked it
                // shows no dialog; the 1000 ms wait's result is ignored and only the null is
                // asserted.
                Assert.True(TestSupport.WaitFor(() => requests == 2));
                TestSupport.WaitFor(() => shown != null, 1000);
                Assert.Null(shown);
            }
        }

        [Fact]
        public void LaterArchiveIsOfferedAsDevelopmentWithLettersCountedAsDigits()
        {
            using (Page("<a href=\"files/Version1.50.zip\">a</a> <a href=\"files/(Version 1.60b).zip\">b</a>", out string url))
            {
                string shown = null;
                TestSupport.WhenDialogOpens(f => { shown = TestSupport.ShownText(f); return DialogResult.No; });
                // Running 1.60a with 1.60b on the page is a development offer, and 1.60b is
                // recorded as 1.601.
                var pf = Load(TestSupport.TempDir(), url, "Version 1.60a");
                // The dialog text and CheckedVer may be set at different times, so both are
                // awaited.
                Assert.True(TestSupport.WaitFor(() => shown != null && pf.CheckedVer != 0));
                Assert.Contains("開発版", shown);
                Assert.Equal(1.601, pf.CheckedVer);
            }
            // A bare file name with a 32-bit label is read as its version.
            using (Page("<a href=\"YNCneo_v1.70_x86.zip\">a</a>", out string url))
            {
                string shown = null;
                TestSupport.WhenDialogOpens(f => { shown = TestSupport.ShownText(f); return DialogResult.No; });
                var pf = Load(TestSupport.TempDir(), url, "Version 1.00");
                Assert.True(TestSupport.WaitFor(() => shown != null && pf.CheckedVer != 0));
                Assert.Equal(1.7, pf.CheckedVer);
            }
        }

        [Fact]
        public void CheckOnRequestSaysLatestOrFailed()
        {
            using (Page("<a href=\"files/Version1.50.zip\">a</a>", out string url))
            {
                // 9.00 is newer than anything on the page, so a check started from the config
                // request reports the latest version.
                var pf = Load(TestSupport.TempDir(), url, "Version 9.00");
                string shown = null;
                TestSupport.WhenDialogOpens(f => { shown = TestSupport.ShownText(f); return DialogResult.OK; });
                pf.onRequestConfigWindow();
                Assert.True(TestSupport.WaitFor(() => shown != null));
                Assert.Contains("最新版", shown);
            }
            // Nothing listens on the new free port, so the check made during load fails and shows
            // the failure dialog without any request.
            var offline = Load(TestSupport.TempDir(), "http://127.0.0.1:" + TestSupport.FreePort() + "/", "Version 1.00");
            string failed = null;
            TestSupport.WhenDialogOpens(f => { failed = TestSupport.ShownText(f); return DialogResult.OK; });
            Assert.True(TestSupport.WaitFor(() => failed != null));
            Assert.Contains("処理に失敗しました", failed);
        }

        [Fact]
        public void TranslationHooksHandTheFourTextsBack()
        {
            // The hooks are called without onLoad and must return Text1 to Text4 unchanged.
            var pf = new UpdatePlugin();
            var msg = new Dictionary<string, object> { ["LanguageNative"] = "ja" };
            for (int i = 1; i <= 4; i++) { msg["Text" + i] = "text" + i; msg["Language" + i] = "en"; }
            foreach (var result in new[] { pf.PreTranslation(msg), pf.PostTranslation(msg) })
                for (int i = 1; i <= 4; i++) Assert.Equal("text" + i, result["Text" + i]);
        }
    }
}
