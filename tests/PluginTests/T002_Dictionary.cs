/*
 * Checks the dictionary plugin from the P002 assembly through its host entry points. Settings are
 * chosen by answering the config dialog with two CSV paths, a conversion table and a replacement
 * table. The replacement table rewrites recognized speech in PostRecognition. The conversion table
 * rewrites each numbered text for its own language in PreTranslation. The tests also check that
 * settings survive onTerminate and a fresh load, that a cancelled dialog changes nothing, and that
 * missing files leave texts as they are.
 */
extern alias P002;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;
using ConfigWindow = P002::YNC_NeoPlugin.ConfigWindow;
using DictionaryPlugin = P002::YNC_NeoPlugin.PluginFunction;

namespace PluginTests
{
    public class T002_Dictionary
    {
        static DictionaryPlugin Load(string dir) => TestSupport.Load<DictionaryPlugin>(dir, null, null);

        /// <summary>
        /// Returns the full path so it can be typed into the dialog fields, which take paths rather
        /// than file names.
        /// </summary>
        static string Write(string dir, string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The dialog handler has to be registered before onRequestConfigWindow, because the window
        /// opens inside that call and the handler answers it. Returning OK is what makes the plugin
        /// take the two paths.
        /// </summary>
        static DictionaryPlugin Configured(string conversion, string replacement)
        {
            string dir = TestSupport.TempDir();
            var pf = Load(dir);
            string conv = Write(dir, "conv.csv", conversion), repl = Write(dir, "repl.csv", replacement);
            TestSupport.WhenDialogOpens(f => { var cw = (ConfigWindow)f; cw.Dictionary1Name.Text = conv; cw.Dictionary2Name.Text = repl; return DialogResult.OK; });
            pf.onRequestConfigWindow();
            return pf;
        }

        /// <summary>
        /// langs[0] becomes LanguageNative and langs[1] to langs[4] become Language1 to Language4,
        /// so callers must pass at least five codes or the loop throws. All four Text keys carry
        /// the same text, so any difference in the result comes only from its language.
        /// </summary>
        static Dictionary<string, object> Texts(string text, params string[] langs)
        {
            var m = new Dictionary<string, object> { ["LanguageNative"] = langs[0] };
            for (int i = 1; i <= 4; i++) { m["Text" + i] = text; m["Language" + i] = langs[i]; }
            return m;
        }

        static string Recognize(DictionaryPlugin pf, string text) => pf.PostRecognition(new Dictionary<string, object> { ["Text"] = text });

        [Fact]
        public void SettingsRoundTripAndLoadBothDictionaries()
        {
            string dir = TestSupport.TempDir();
            // The conversion file starts with a header row naming its language columns; the
            // replacement file has no header and maps a found string to its replacement.
            string conv = Write(dir, "conv.csv", "ja,en\n猫,cat\n"), repl = Write(dir, "repl.csv", "ねこ,猫\n");
            var pf = Load(dir);
            TestSupport.WhenDialogOpens(f => { var cw = (ConfigWindow)f; cw.Dictionary1Name.Text = conv; cw.Dictionary2Name.Text = repl; return DialogResult.OK; });
            pf.onRequestConfigWindow();
            Assert.Equal("猫", Recognize(pf, "ねこ"));
            // The path typed here is thrown away by Cancel; the final assertion shows that the
            // reloaded plugin still has repl.
            TestSupport.WhenDialogOpens(f => { ((ConfigWindow)f).Dictionary2Name.Text = "other"; return DialogResult.Cancel; });
            pf.onRequestConfigWindow();
            pf.onTerminate(new Dictionary<string, object>());

            // The next load reads both files while another program holds them open.
            DictionaryPlugin again;
            // Both holders allow only other readers, so the load succeeds only if the plugin opens
            // the files for reading and lets them stay shared.
            using (new FileStream(conv, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (new FileStream(repl, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                again = Load(dir);
            }
            Assert.Equal("猫", Recognize(again, "ねこ"));
            // Text1 is tagged "en", so 猫 is looked up in the ja column and replaced by the en
            // value of the same row.
            Assert.Equal("cat", again.PreTranslation(Texts("猫", "ja", "en", "en", "en", "en"))["Text1"]);
            string[] shown = null;
            TestSupport.WhenDialogOpens(f => { var cw = (ConfigWindow)f; shown = new[] { cw.Dictionary1Name.Text, cw.Dictionary2Name.Text }; return DialogResult.Cancel; });
            again.onRequestConfigWindow();
            Assert.Equal(new[] { conv, repl }, shown);
        }

        [Fact]
        public void ReplacementAppliesEveryKeyInOnePass()
        {
            // The ",空" row has an empty key, and the test expects it to change nothing. A is
            // mapped to B and B to C, which shows whether replaced text is scanned again.
            var pf = Configured("ja,en\n", ",空\nA,B\nB,C\nとうきょう,東京\n");
            // One pass gives "AB" → "BC", because the B produced from A is not turned into C.
            // Applying the keys one after another would have given "CC".
            Assert.Equal("BC", Recognize(pf, "AB"));
            Assert.Equal("東京タワー", Recognize(pf, "とうきょうタワー"));
            Assert.Equal("xyz", Recognize(pf, "xyz"));
        }

        [Fact]
        public void ConversionUsesEachTextsLanguageAndSkipsIncompleteRows()
        {
            // The header names the columns ja, en and zh. 富士山 has no zh cell, the row with an
            // empty ja key is ignored, and "一つ" has no second column at all.
            var pf = Configured("ja,en,zh\n,Empty,空\n東京タワー,Tokyo Tower,东京塔\n富士山,Mount Fuji\n一つ\n", "");
            // The languages are ja (native), en, zh, ko and "EN", so Text4 tests the upper-case
            // code against the en column.
            var r = pf.PreTranslation(Texts("東京タワーと富士山", "ja", "en", "zh", "ko", "EN"));
            Assert.Equal("Tokyo TowerとMount Fuji", r["Text1"]);
            // 富士山 stays as it is here because its row has no zh value.
            Assert.Equal("东京塔と富士山", r["Text2"]);
            // "ko" is not a column, so Text3 comes back untouched.
            Assert.Equal("東京タワーと富士山", r["Text3"]);
            Assert.Equal("Tokyo TowerとMount Fuji", r["Text4"]);
            var back = pf.PostTranslation(Texts("訳", "ja", "en", "zh", "ko", "fr"));
            for (int i = 1; i <= 4; i++) Assert.Equal("訳", back["Text" + i]);
        }

        [Fact]
        public void MissingDictionaryFilesLeaveTextsUnchanged()
        {
            string dir = TestSupport.TempDir();
            var pf = Load(dir);
            // Neither file exists. Confirming the dialog must not throw, and both tables are then
            // treated as empty.
            TestSupport.WhenDialogOpens(f => { var cw = (ConfigWindow)f; cw.Dictionary1Name.Text = Path.Combine(dir, "none1.csv"); cw.Dictionary2Name.Text = Path.Combine(dir, "none2.csv"); return DialogResult.OK; });
            pf.onRequestConfigWindow();
            Assert.Equal("東京", Recognize(pf, "東京"));
            Assert.Equal("東京", pf.PreTranslation(Texts("東京", "ja", "en", "zh", "ko", "fr"))["Text2"]);
        }
    }
}
