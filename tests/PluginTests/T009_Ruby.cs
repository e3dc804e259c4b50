/*
 * Runs the ruby plugin against the system MeCab dictionary and a pinyin tool from the stubs
 * folder, checking the HTML it returns for Japanese, Chinese and other texts and the effect of a
 * user reading dictionary. The static constructor builds one plugin folder shared by all tests,
 * linking the dictionary and tool into it and putting the stub binaries first on PATH. Load points
 * a plugin at that folder and a chosen settings folder. Inject turns text and language pairs into
 * JSON text, as the host does, and returns the item dictionary the plugin's injection hook
 * produces.
 */
extern alias P009;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Xunit;
using JsonConverter = P009::Machan_CommonLib.JsonConverter;
using RubyConfig = P009::YNC_NeoPlugin.ConfigWindow;
using RubyPlugin = P009::YNC_NeoPlugin.PluginFunction;

namespace PluginTests
{
    // MeCab (Debian の mecab) と拼音ツールの代わり (stubs/pinyin) を通す。MONO_IOMAP=all で実行すること
    public class T009_Ruby
    {
        /// <summary>
        /// Shared by every test; it holds only links and never settings.
        /// </summary>
        static readonly string PluginDir = TestSupport.TempDir();
        /// <summary>
        /// Settings folder for tests that need no user dictionary.
        /// </summary>
        static readonly string SharedConfig = TestSupport.TempDir();

        static T009_Ruby()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            // The ':' separator follows Unix PATH rules.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(root, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Directory.CreateDirectory(Path.Combine(PluginDir, "engine"));
            Process.Start("ln", "-s /var/lib/mecab/dic/ipadic-utf8 " + Path.Combine(PluginDir, "ipadic")).WaitForExit();
            Process.Start("ln", "-s " + Path.Combine(root, "stubs", "pinyin", "pinyin.exe") + " " + Path.Combine(PluginDir, "engine", "pinyin.exe")).WaitForExit();
        }

        static RubyPlugin Load(string configDir)
        {
            var pf = new RubyPlugin();
            pf.onLoad(new Dictionary<string, object> { ["ConfigFolder"] = configDir, ["PluginFolder"] = PluginDir });
            return pf;
        }

        // ホストと同じく、メッセージを JSON テキストから作る
        static Dictionary<string, object> Inject(RubyPlugin pf, params string[] textAndLang)
        {
            var message = new Dictionary<string, object>();
            for (int i = 0; i < textAndLang.Length; i += 2)
            {
                message["Text" + (i / 2 + 1)] = textAndLang[i];
                if (textAndLang[i + 1] != null) message["Lang" + (i / 2 + 1)] = textAndLang[i + 1];
            }
            var converter = new JsonConverter { Text = JsonConvert.SerializeObject(message) };
            return pf.beforeSendInjection(converter).Item;
        }

        /// <summary>
        /// Expected markup for one word: the reading goes in data-ruby and in rt, and the class
        /// suffixes are i and i followed by g.
        /// </summary>
        static string Ruby(int i, string word, string reading) => "<ruby data-ruby=\"" + reading + "\" class=ruby><rb class=ruby" + i + ">" + word + "</rb><rt class=ruby" + i + "g>" + reading + "</rt></ruby>";

        [Fact]
        public void JapaneseGetsReadingsWithOkuriganaOutside()
        {
            var pf = Load(SharedConfig);
            // Loading leaves sys.dic under the settings folder's ipadic directory.
            Assert.True(File.Exists(Path.Combine(SharedConfig, "ipadic", "sys.dic")));
            var result = Inject(pf, "漢字を読む", "ja", "漢字", null, "Read 漢字", "en");
            // The kanji stem 読 gets its reading while the okurigana む stays outside; を gets a
            // full-width space as its reading.
            Assert.Equal(Ruby(1, "漢字", "かんじ") + Ruby(1, "を", "　") + Ruby(1, "読", "よ") + "む", result["Text1HTML"]);
            // Text2 has no language, so no Text2HTML is produced; the English text gets no ruby
            // and its space becomes &nbsp;.
            Assert.False(result.ContainsKey("Text2HTML"));
            Assert.Equal("Read&nbsp;漢字", result["Text3HTML"]);
            pf.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void ChineseGetsPinyinPerCharacter()
        {
            var pf = Load(SharedConfig);
            var result = Inject(pf, "中文", "zh-CN");
            // é comes out as a numeric entity while ō stays a literal character.
            Assert.Equal(Ruby(1, "中", "zhōng") + Ruby(1, "文", "w&#233;n"), result["Text1HTML"]);
            // 文末の、そのまま返る連なりは一度だけ、順に並ぶ
            Assert.Equal(Ruby(1, "中", "zhōng") + Ruby(1, "文", "w&#233;n") + Ruby(1, "すごいね", "　"), Inject(pf, "中文すごいね", "zh-CN")["Text1HTML"]);
            pf.onTerminate(new Dictionary<string, object>());
        }

        [Fact]
        public void UserRubyDictionaryReplacesTheReading()
        {
            string dir = TestSupport.TempDir();
            // The Ruby element, not Reading, is what appears over the word.
            File.WriteAllText(Path.Combine(dir, "userdic.xml"), "<RubiDicSet><RubiDic><Word>今日</Word><Reading>きょう</Reading><Ruby>こんにち</Ruby></RubiDic></RubiDicSet>");
            var pf = Load(dir);
            Assert.StartsWith(Ruby(1, "今日", "こんにち"), (string)Inject(pf, "今日は", "ja")["Text1HTML"]);

            string[] shown = null;
            TestSupport.WhenDialogOpens(f =>
            {
                // The dialog exposes the dictionary as a DataTable with word, reading and ruby
                // columns in that order.
                DataTable table = ((RubyConfig)f).RubiDicSet.Tables[0];
                shown = new[] { table.Rows[0][0].ToString(), table.Rows[0][1].ToString(), table.Rows[0][2].ToString() };
                table.Rows.Add("天気", "てんき", "おてんき");
                return DialogResult.OK;
            });
            pf.onRequestConfigWindow();
            Assert.Equal(new[] { "今日", "きょう", "こんにち" }, shown);
            // OK writes the new row to userdic.xml, and it takes effect in the same instance
            // without a reload.
            Assert.Contains("<Ruby>おてんき</Ruby>", File.ReadAllText(Path.Combine(dir, "userdic.xml")));
            Assert.Equal(Ruby(1, "天気", "おてんき"), Inject(pf, "天気", "ja")["Text1HTML"]);
            pf.onTerminate(new Dictionary<string, object>());
        }
    }
}
