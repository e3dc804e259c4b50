// Stand-in for the NMeCab library (not served on NuGet): only what this project calls. It hands
// the text on to Debian's mecab command (packages mecab and mecab-ipadic-utf8) with the given
// compiled IPA dictionary folder and user dictionaries, and reads its output back as nodes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace NMeCab.Specialized
{
    public class MeCabIpaDicNode
    {
        public string Surface { get; set; }

        /// <summary>品詞,品詞細分類1,品詞細分類2,品詞細分類3,活用型,活用形,原形,読み,発音</summary>
        public string Feature { get; set; }

        /// <summary>読み（カタカナ）、無い語は "*"</summary>
        public string Reading { get; set; }
    }

    public class MeCabIpaDicTagger
    {
        private readonly string dicDir;
        private readonly string[] userDics;

        private MeCabIpaDicTagger(string dicDir, string[] userDics)
        {
            this.dicDir = dicDir;
            this.userDics = userDics;
        }

        public static MeCabIpaDicTagger Create(string dicDir)
        {
            return Create(dicDir, new string[0]);
        }

        /// <summary>
        /// Throws when the dictionary folder or a user dictionary is missing. User dictionary
        /// paths are taken relative to the dictionary folder.
        /// </summary>
        public static MeCabIpaDicTagger Create(string dicDir, string[] userDicPaths)
        {
            if (!File.Exists(Path.Combine(dicDir, "sys.dic")))
            {
                throw new FileNotFoundException("MeCab dictionary not found", Path.Combine(dicDir, "sys.dic"));
            }
            string[] userDics = (userDicPaths ?? new string[0]).Select(p => Path.Combine(dicDir, p)).ToArray();
            foreach (string path in userDics)
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("MeCab user dictionary not found", path);
                }
            }
            return new MeCabIpaDicTagger(dicDir, userDics);
        }

        public MeCabIpaDicNode[] Parse(string text)
        {
            var args = new StringBuilder("-d \"" + dicDir + "\"");
            if (userDics.Length > 0)
            {
                args.Append(" -u \"" + string.Join(",", userDics) + "\"");
            }
            var start = new ProcessStartInfo("mecab", args.ToString())
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
                CreateNoWindow = true,
            };
            string output;
            using (Process mecab = Process.Start(start))
            {
                byte[] input = Encoding.UTF8.GetBytes(text + "\n");
                mecab.StandardInput.BaseStream.Write(input, 0, input.Length);
                mecab.StandardInput.Close();
                output = mecab.StandardOutput.ReadToEnd();
                mecab.WaitForExit();
            }
            var nodes = new List<MeCabIpaDicNode>();
            foreach (string line in output.Split('\n'))
            {
                int tab = line.IndexOf('\t');
                if (tab < 0)
                {
                    continue;   // EOS
                }
                string feature = line.Substring(tab + 1);
                string[] features = feature.Split(',');
                nodes.Add(new MeCabIpaDicNode { Surface = line.Substring(0, tab), Feature = feature, Reading = features.Length > 7 ? features[7] : "*" });
            }
            return nodes.ToArray();
        }
    }
}
