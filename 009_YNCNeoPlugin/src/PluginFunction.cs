using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Machan_CommonLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NMeCab.Specialized;

// 以下、プラグイン本体
namespace YNC_NeoPlugin
{
 /// <summary>
 /// onLoad must run first: onTerminate, onRequestConfigWindow and the Chinese path of
 /// MakeMecabMorph dereference cw or netclient, which only onLoad assigns.
 /// </summary>
 public class PluginFunction
 {
    
  public string Plugin_ID = "98CEF8A3-02CE-4264-A2E9-7B11C9A2D46A";
  public string Plugin_Name = "ルビ付与プラグイン v1.2";
  /// <summary>
  /// Names the settings file, "&lt;Plugin_Tag&gt;.config" in ConfigPath, which onLoad reads and
  /// onTerminate writes.
  /// </summary>
  public string Plugin_Tag = "Plugin_Ruby";
  public object LockMecab = new object(); //MeCabプロセスがスレッド安全でなかった場合の排他制御用

  public string ConfigPath = "";
  public string PluginPath = "";
  private ConfigWindow? cw;

  private Dictionary<string, object> ConfigData = new Dictionary<string, object>();
  /// <summary>
  /// Keys have the form ＠surface＝reading, built the same way in SetFixMecabDix and MakeMecabMorph,
  /// and map to the reading used instead of MeCab's.
  /// </summary>
  private Dictionary<string, string> FixMecabDix = new Dictionary<string, string>(); //与えられた単語とMeCabの分かち書き単語が違う場合に差し替えするデータベース
  public MeCabIpaDicTagger? Mecab_t;
  /// <summary>
  /// Keys are whole message texts and values are the raw reply text of the pinyin tool; after each
  /// insert past 5000 entries, the key the dictionary enumerates first is removed.
  /// </summary>
  private Dictionary<string, string> PinyinMemory = new Dictionary<string, string>(); //一度変換した簡体字はここに記憶してプロセス呼び出しを省略する
  public string MecabDic_Path = ""; 
  private HttpClient? netclient;

  public void onLoad(Dictionary<string, object> Message)
  {
   // The host message must carry ConfigFolder and PluginFolder as strings, or these casts throw.
   this.ConfigPath = (string)Message["ConfigFolder"];
   this.PluginPath = (string)Message["PluginFolder"];
   // Default entry, replaced by the whole dictionary when the settings file deserializes.
   this.ConfigData["set"] = "";

   // The window must exist before SetFixMecabDix, which reads the first table of its data set.
   cw = new ConfigWindow(this);
   cw.Version.Text = Plugin_Name;
   try
   {
    // A missing or unreadable userdic.xml is ignored and leaves the table empty.
    cw.RubiDicSet.ReadXml(Path.Combine(ConfigPath, "userdic.xml"));
   }
   catch
   {
   }
   SetFixMecabDix();

   try
   {
    string ConfigFile = Path.Combine(ConfigPath, Plugin_Tag + ".config");
    if (File.Exists(ConfigFile))
    {
     using (StreamReader sr = new StreamReader(ConfigFile, Encoding.UTF8))
     {
      this.ConfigData = JsonConvert.DeserializeObject<Dictionary<string, object>>(sr.ReadToEnd());
     }
    }
   }
   catch (Exception ex)
   {
    Console.WriteLine("-------------------------------------");
    Console.WriteLine("■エラー：" + ex.Message);
   }

   var MecabDic_Shipping = Path.Combine(PluginPath, "ipadic");
   this.MecabDic_Path = Path.Combine(ConfigPath, "ipadic");

   // The copy runs only when sys.dic is missing from the config copy, so a dictionary already
   // there is kept across loads.
   if (!File.Exists(Path.Combine(this.MecabDic_Path, "sys.dic")))
   {
    var sourcePath = MecabDic_Shipping;  // コピーしたいフォルダ
    var destinationPath = this.MecabDic_Path;  // コピー先のフォルダ

    // Process クラスの使い方:
    // http://msdn.microsoft.com/ja-jp/library/system.diagnostics.process%28v=vs.71%29.aspx
    System.Diagnostics.ProcessStartInfo p = new System.Diagnostics.ProcessStartInfo();
    // Paths are wrapped in double quotes so folders with spaces stay one argument; besides /Y, /E
    // copies subfolders, /I treats the destination as a folder, /C continues past errors and /H
    // includes hidden files.
    var dq = "\"";

    //必要：ProcessStartInfoクラスのFileNameプロパティに「cmd.exe」を指定
    p.FileName = "cmd.exe";

    //オプション
    //出力ファイルを上書きするか聞かないように「/Y」を指定
    p.Arguments = ("/c xcopy " + dq + sourcePath + dq + " " + dq + destinationPath + dq + " " + "/Y /E /C /H /I");

    //コンソール・ウィンドウを開かない
    p.CreateNoWindow = true;
    //起動ウィンドウは最小化する
    p.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;

    //起動……起動したプロセス情報はProcessクラスで参照できる
    try
    {
     // Waits for xcopy so that sys.dic is in place before the tagger is created below; a failure
     // to start is swallowed.
     Process.Start(p).WaitForExit();
    }
    catch (Exception)
    {
    }
   }

   try
   {
    // The tagger is first created with the user dictionary; if that throws it is created without
    // one, and if that also throws the exception leaves onLoad.
    string[] usedic = { Path.Combine("userdic.dic") };
    Mecab_t = MeCabIpaDicTagger.Create(MecabDic_Path, usedic);
   }
   catch
   {
    Mecab_t = MeCabIpaDicTagger.Create(MecabDic_Path);
   }

   this.netclient = new System.Net.Http.HttpClient();
   // Each request closes its connection and sends no Expect: 100-continue header; the 5-second
   // timeout bounds every pinyin server call.
   this.netclient.DefaultRequestHeaders.ExpectContinue = false;
   this.netclient.DefaultRequestHeaders.ConnectionClose = true;
   this.netclient.Timeout = new System.TimeSpan(0, 0, 5);
  }

  public void onTerminate(Dictionary<string, object> Message)
  {
   try
   {
    // The whole ConfigData dictionary replaces the settings file.
    string WriteOut = JsonConvert.SerializeObject(ConfigData);
    using (StreamWriter sw = new StreamWriter(Path.Combine(this.ConfigPath, Plugin_Tag + ".config"), false, Encoding.UTF8))
    {
     sw.Write(WriteOut);
     sw.Close();
    }
   }
   catch (Exception ex)
   {
    Console.WriteLine("-------------------------------------");
    Console.WriteLine("■エラー：" + ex.Message);
   }

   // とにかく、cwを破棄する
   this.cw!.Dispose();


   // 拼音エンジンを終了する
   string pinyinpath = Path.Combine(PluginPath, "engine\\pinyin.exe");
   // Every process named after the engine executable is killed, whether or not this plugin started
   // it; the first Kill that throws ends the loop.
   if (File.Exists(pinyinpath))
   {
    var pinyin = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(pinyinpath));
    if (pinyin.Length > 0)
    {
     try
     {
      for (int i = (pinyin.Length - 1); i >= 0; i--)
      {
       pinyin[i].Kill();
      }
     }
     catch (Exception)
     {
      // エラーがあっても何もできないので無視する
     }
    }
   }
  }

  public void onRequestConfigWindow()
  {
   try
   {
    try
    {
     // Load mode is on while the table reloads, and the finally block turns it off even when
     // ReadXml fails. Clearing first drops edits never written to the file, so the dialog opens on
     // the file's content.
     foreach (DataTable table in cw!.RubiDicSet.Tables)
     {
      table.BeginLoadData();
     }
     try
     {
       cw.RubiDicSet.Clear();
       cw.RubiDicSet.ReadXml(System.IO.Path.Combine(this.ConfigPath, "userdic.xml"));
     }
     catch
     {
     }
    }
    finally
    {
     foreach (DataTable table in cw!.RubiDicSet.Tables)
     {
      table.EndLoadData();
     }
    }
   }
   catch
   {
   }

   // Only OK writes the table to userdic.xml and rebuilds the override lookup; on cancel the file
   // stays as it was, and the next open reloads it.
   if (cw!.ShowDialog() == System.Windows.Forms.DialogResult.OK)
   {
      cw.RubiDicSet.WriteXml(System.IO.Path.Combine(this.ConfigPath, "userdic.xml"));
      SetFixMecabDix();
   }
  }

  // ユーザールビ辞書の行（単語・MeCabの読み・ルビ）を読みの差し替えデータベースにする
  private void SetFixMecabDix()
  {
   // Takes the same lock that MakeMecabMorph holds while it looks up readings. Deleted rows are
   // skipped because reading their fields throws. Column 1 has to equal MeCab's reading after
   // Han2ZenHira and trimming, or the key never matches.
   lock (FixMecabDix)
   {
    FixMecabDix.Clear();
    foreach (DataRow row in cw!.RubiDicSet.Tables[0].Rows)
    {
     if (row.RowState != DataRowState.Deleted)
     {
      FixMecabDix["＠" + row[0] + "＝" + row[1]] = row[2].ToString();
     }
    }
   }
  }

  /// <summary>
  /// For each pair TextN and LangN with N from 1 to 6, writes TextNHTML with ruby markup and leaves
  /// other keys alone. Any error on one pair is swallowed, so the other pairs are still processed.
  /// </summary>
  public Machan_CommonLib.JsonConverter beforeSendInjection(Machan_CommonLib.JsonConverter Message)
  {
   if (Mecab_t is null)
   {
    return Message;
   }

   for (int i = 1; i <= 6; i++)
   {

    try
    {
     if ((Message.ContainsKey("Text" + i) && (Message.ContainsKey("Lang" + i))))
     {
      var MessageItem = (Dictionary<string, object>)Message.Item;
      // AllListed is true, so morphs whose reading equals the surface are listed too, and
      // RubiProcedure consumes the text in order. fixedHeight is true for "ja" and any language
      // starting with "zh".
      MorphResult PR = this.MakeMecabMorph((string)MessageItem["Text" + i], false, true, false, (string)MessageItem["Lang" + i]);
      MessageItem["Text" + i + "HTML"] = this.Convert_DisplayString(this.RubiProcedure((string)MessageItem["Text" + i], PR.MorphList, ((string)MessageItem["Lang" + i]).ToLower()== "ja" || ((string)MessageItem["Lang" + i]).ToLower().IndexOf("zh")== 0, false, true), "ruby" + i);
     }
    }
    catch
    {

    }
   }

   return Message;
  }

  /// <summary>
  /// Returns MorphList for ruby, MorphList_Original with whole words, KanaData with the spaced
  /// reading and MorphData as JSON. Masked blanks every spokenForm.
  /// </summary>
  public MorphResult MakeMecabMorph(string MessageText, bool CRmode = false, bool AllListed = false, bool Masked = false, string Lang = "")
  {
   string KanaText = "";
   MorphResult Result = new MorphResult();
   Result.KanaData = "";
   Result.MorphData = "";
   Result.MorphList = new List<Dictionary<string, string>>();
   Result.MorphList_Original = new List<Dictionary<string, string>>();

   if (string.IsNullOrEmpty(MessageText))
   {
     MessageText = "";
   }


   // Without a tagger, or for blank text, the empty result is returned for every language.
   if (Mecab_t is null || string.IsNullOrEmpty(MessageText.Trim()))
   {
    return Result;
   }

   // An empty Lang or "*" is handled as Japanese.
   if (Lang.ToLower() == "ja" || Lang == "" || Lang == "*")
   {
    var MecabAnalysis = Mecab_t.Parse(string.IsNullOrEmpty(MessageText) ? "" : MessageText);
    var MorphCollect = new JsonListConverter();
    var MorphCollectItems = (SynchronizedCollection<object>)MorphCollect.Item;

    for (int i = 0; i < MecabAnalysis.Length; i++)
    {
     var node = MecabAnalysis[i];
     // Tabs become commas so the feature string splits into one array; the first two fields go
     // into every entry as hinsi and hinsi2, and nodes with two fields or fewer are skipped.
     string[] node_features = node.Feature.Replace("\t", ",").Split(',');

     if (node_features.Length > 2)
     {
      string spoken = node.Reading;
      // A bare "\r" node is a line break. It enters the morph list only in CRmode, but KanaText
      // always gets a CRLF, and gets a second one in CRmode.
      if (node.Surface == "\r")
      {
       KanaText += "\r\n";
       if (CRmode)
       {
        var Dicitem = new Dictionary<string, string>
        {
         {"writtenForm", "\r\n"},
         {"spokenForm", "\r\n"},
         {"hinsi", node_features[0]},
         {"hinsi2", node_features[1]}
        };
        MorphCollectItems.Add(Dicitem);
        KanaText += "\r\n";
        Result.MorphList.Add(Dicitem);
       }
      }
      else if (spoken.Trim() != "*")
      {
       string spoken_base = Machan_CommonLib.Machan_Components.Han2ZenHira(spoken);
       // The override replaces spoken only; spoken_base keeps MeCab's reading, and the comparisons
       // below still use it.
       string convID = "＠" + node.Surface.Trim() + "＝" + spoken_base.Trim();
       spoken = spoken_base.Trim();

       lock (FixMecabDix)
       {
        if (FixMecabDix.ContainsKey(convID))
        {
         spoken = FixMecabDix[convID];
        }
       }

       // 書きと読みが違う場合に限り繰り返し処理からどちらかの読みを一致させた場合と漢字だった部分一致にし、その状態で両者を比較させる
       string origin_burigana = spoken_base;
       string subout_prefix = "";
       string subout_postfix = "";
       string morph_base = node.Surface;

       // 書きと読みがそっくり一致してしまった場合は処理対象外
       if ((Machan_CommonLib.Machan_Components.Han2ZenHira(node.Surface).Trim() != Machan_CommonLib.Machan_Components.Han2ZenHira(spoken_base).Trim())
       // 中身がなかった場合も外す
       && (origin_burigana.Length > 0) && (origin_burigana.Trim() != "*") && (origin_burigana.Substring(0, 1) != "_"))
       {
        // Strips kana shared by surface and reading, so the ruby sits over the kanji alone. Say
        // the surface is 食べる and the reading after Han2ZenHira is たべる, with Han2ZenHira leaving
        // these characters unchanged: the backward scan matches る and then べ and stops at 食. The
        // result is spoken た, morph_base 食 and subout_postfix べる.
        int Seek = morph_base.Length - 1;
        //単純逆探査で最初の一文字を拾い出す
        for (int si = spoken.Length - 1; si >= 0; si--)
        {
         // Seek stops the backward scan when the surface runs out before the reading.
         if ((Seek < 0) || (spoken.Length == 0) || (morph_base.Length == 0))
         {
          break;
         }
         string spoken_pick = spoken.Substring(si, 1);
         string morph_base_pick = Machan_CommonLib.Machan_Components.Han2ZenHira(morph_base.Substring(Seek, 1)).Trim();
         if (spoken_pick == morph_base_pick)
         {
          spoken = spoken.Remove(si, 1);
          morph_base = morph_base.Remove(Seek, 1);
          subout_postfix = spoken_pick + subout_postfix;
          Seek--;
         }
         else
         {
          break;
         }
        }

        //順方向探査してさらに前方一致を終端まで拾い上げる
        Seek = 0;
        // The forward scan handles leading kana. For お茶 read おちゃ, the backward scan stops at once
        // at ゃ against 茶; here お matches, which leaves morph_base 茶, spoken ちゃ and subout_prefix
        // お.
        while (true)
        {
         if ((spoken.Length == 0) || (morph_base.Length == 0))
         {
          break;
         }
         // めっちゃ無駄だが仕方がない
         string spoken_pick = spoken.Substring(0, 1);
         string morph_base_pick = Machan_CommonLib.Machan_Components.Han2ZenHira(morph_base.Substring(0, 1)).Trim();
         if (spoken_pick == morph_base_pick)
         {
          spoken = spoken.Remove(0, 1);
          morph_base = morph_base.Remove(0, 1);
          subout_prefix += spoken_pick;
         }
         else
         {
          break;
         }
        }
       }

       // 調査できた部分はなくして<spoken>と<morph_base>を確定する
       KanaText = KanaText + subout_prefix + spoken.Trim() + subout_postfix + " ";

       // When the surface differs from the reading, MorphList gets the stripped pair and
       // MorphList_Original the whole word. Otherwise the morph is listed in both, unchanged, only
       // when AllListed is set.
       if (Machan_CommonLib.Machan_Components.Han2ZenHira(node.Surface).Trim() != Machan_CommonLib.Machan_Components.Han2ZenHira(spoken_base).Trim())
       {
        var Del_info = new Dictionary<string, string>
        {
         {"writtenForm", morph_base},
         {"spokenForm", Masked ? "" : spoken.Trim()},
         {"hinsi", node_features[0]},
         {"hinsi2", node_features[1]}
        };
        MorphCollectItems.Add(Del_info);
        Result.MorphList.Add(Del_info);

        var Ori_info = new Dictionary<string, string>
        {
         {"writtenForm", subout_prefix + morph_base + subout_postfix},
         {"spokenForm", Masked ? "" : subout_prefix + spoken.Trim() + subout_postfix},
         {"hinsi", node_features[0]},
         {"hinsi2", node_features[1]}
        };
        Result.MorphList_Original.Add(Ori_info);
       }
       else
       {
        if (AllListed)
        {
         var NoneChange_info = new Dictionary<string, string>
         {
          {"writtenForm", node.Surface},
          {"spokenForm", Masked ? "" : node.Surface.Trim()},
          {"hinsi", node_features[0]},
          {"hinsi2", node_features[1]}
         };
         MorphCollectItems.Add(NoneChange_info);
         Result.MorphList.Add(NoneChange_info);
         Result.MorphList_Original.Add(NoneChange_info);
        }
       }
      }
      else
      {
       // Nodes whose reading is "*" are listed whatever AllListed is set to, with "*" as their
       // reading, which RubiProcedure renders as a blank ruby.
       var CanRead_F_info = new Dictionary<string, string>
       {
        {"writtenForm", node.Surface},
        {"spokenForm", Masked ? "" : "*"},
        {"hinsi", node_features[0]},
        {"hinsi2", node_features[1]}
       };
       MorphCollectItems.Add(CanRead_F_info);
       Result.MorphList.Add(CanRead_F_info);
       Result.MorphList_Original.Add(CanRead_F_info);
       KanaText = KanaText + node.Surface.Trim() + " ";
      }
     }
    }
    Result.KanaData = KanaText;
    Result.MorphData = MorphCollect.Text;
   }

   // Runs only for a Lang starting with "zh", so such text does not pass through MeCab; KanaData
   // stays empty on this path.
   if ((Lang.Length >= 2) && (Lang.ToLower().Substring(0, 2) == "zh"))
   {
    var MorphCollect = new JsonListConverter();

    if (!string.IsNullOrEmpty(MessageText))
    {
     var Analysis_J = new JsonListConverter();

     if (PinyinMemory.ContainsKey(MessageText))
     {
      Analysis_J.Text = PinyinMemory[MessageText];
     }
     else
     {
      var pinyintool_path = Path.Combine(PluginPath, "engine\\pinyin.exe"); //拼音変換ソフトのパス
      try
      {
       if (File.Exists(pinyintool_path))
       {
        var pinyin = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(pinyintool_path));
        bool Calledup = true;
        // A running engine is asked over its local HTTP server, and success clears Calledup. Any
        // exception, such as a timeout or a refused connection, leaves Calledup set and falls
        // through to the one-shot path. The .Result calls block this thread.
        if (pinyin.Length > 0) //プロセスが有れば
        {
         string host = @"http://localhost:41591";           // ホストUrl
         string api = @"/pinyin?&text=" + Uri.EscapeDataString(MessageText); // Api Path
         try
         {
          using (var req = new HttpRequestMessage())
          {
           req.Properties["RequestTimeout"] = new System.TimeSpan(0, 0, 5);
           req.Method = HttpMethod.Get;
           req.RequestUri = new Uri(host + api);
           using (System.Net.Http.HttpResponseMessage response_msg = this.netclient!.SendAsync(req, HttpCompletionOption.ResponseHeadersRead).Result)
           {
            string result = response_msg.Content.ReadAsStringAsync().Result;
            try
            {
             string conv_res = result.Replace("\r\n", "\n");
             PinyinMemory[MessageText] = conv_res;
             Analysis_J.Text = conv_res;

             if (PinyinMemory.Count > 5000)
             {
              PinyinMemory.Remove(PinyinMemory.Keys.First());
             }
            }
            catch (Exception)
            {
            }
           }
          }

          Calledup = false;
         }
         catch (Exception)
         {
         }
        }

        if (Calledup)
        {
         ProcessStartInfo pinyintool = new ProcessStartInfo()
         {
          // 起動するファイルを指定
          FileName = pinyintool_path,
          // 起動時のディレクトリを指定
          WorkingDirectory = Path.GetDirectoryName(pinyintool_path),
          // コマンドライン引数
          Arguments = "server 41591",
          // コンソールウィンドウを開かない
          CreateNoWindow = true,
          // シェルを使わずに起動
          UseShellExecute = false,
          // ウィンドウ表示しない
          WindowStyle = ProcessWindowStyle.Hidden,
          // 動詞（"runas"だと管理者として実行）
          Verb = "runas"
         };

         // Starts the server for later calls without waiting for it; this call is served by a
         // second, one-shot run below.
         Process.Start(pinyintool);

         // 引用符とその前のバックスラッシュをエスケープする
         string escapedText = Regex.Replace(MessageText, "(\\\\*)\"", "$1$1\\\"");
         // Trailing backslashes are doubled so that they do not escape the closing quote added
         // below; for example, ab\ becomes ab\\ and is passed as "ab\\".
         escapedText = Regex.Replace(escapedText, "(\\\\+)$", "$1$1");

         ProcessStartInfo pstnl = new ProcessStartInfo()
         {
          // 起動するファイルを指定
          FileName = pinyintool_path,
          // コンソールウィンドウを開かない
          CreateNoWindow = true,
          // シェルを使わずに起動
          UseShellExecute = false,
          // 標準出力を読み取れるようにする
          RedirectStandardOutput = true,
          // 二重引用符で囲む
          Arguments = string.Format("\"{0}\"", escapedText),
          // 標準出力をUTF-8で受け取る
          StandardOutputEncoding = Encoding.UTF8,
          // ウィンドウ表示しない
          WindowStyle = ProcessWindowStyle.Hidden
         };

         var proc = Process.Start(pstnl);
         // Waits up to 5 seconds; ReadToEnd then blocks until the tool closes its output.
         proc.WaitForExit(5000);
         var text = proc.StandardOutput.ReadToEnd();

         PinyinMemory[MessageText] = text;

         Analysis_J.Text = text;
         if (PinyinMemory.Count > 5000)
         {
          PinyinMemory.Remove(PinyinMemory.Keys.First());
         }
        }
       }
      }
      catch (Exception)
      {
      }
     }

     // Each reply item is a JSON array whose first element is read. Usually an item matches one
     // character of the text, but an item equal to the text at Seek takes that whole run as
     // writtenForm. For 你好ab with [["nǐ"],["hǎo"],["ab"]] the entries are 你/nǐ, 好/hǎo and ab/ab,
     // and Seek ends at 4. With more items than characters, Substring throws, and the catch leaves
     // MorphList filled only up to that item.
     try
     {
      var AnalysisItems = (SynchronizedCollection<object>)Analysis_J.Item;
      var MorphCollectItems = (SynchronizedCollection<object>)MorphCollect.Item;
      int Seek = 0;
      for (int i = 0; i < AnalysisItems.Count; i++)
      {
       var Dicitem = new Dictionary<string, string>
       {
        {"writtenForm", MessageText.Substring(Seek, 1)},
        {"spokenForm", Masked ? "" : (string)((JArray)AnalysisItems[i])[0]}
       };

       if ((MessageText.Length - Seek) >= ((string)((JArray)AnalysisItems[i])[0]).Length)
       {
        if (MessageText.Substring(Seek, ((string)((JArray)AnalysisItems[i])[0]).Length) == (string)((JArray)AnalysisItems[i])[0])
        {
         Dicitem["writtenForm"] = (string)((JArray)AnalysisItems[i])[0];
         Seek = Seek + ((string)((JArray)AnalysisItems[i])[0]).Length - 1;
        }
       }

       MorphCollectItems.Add(Dicitem);
       Result.MorphList.Add(Dicitem);
       Result.MorphList_Original.Add(Dicitem);

       Seek++;
      }
      Result.KanaData = KanaText;
      Result.MorphData = MorphCollect.Text;
     }
     catch (Exception)
     {
     }
    }
   }

   return Result;
  }

  /// <summary>
  /// Each entry has writtenForm and spokenForm, and Japanese entries also have hinsi and hinsi2.
  /// </summary>
  public class MorphResult
  {
   public string MorphData = "";
   public string KanaData = "";
   public List<Dictionary<string, string>> MorphList = new List<Dictionary<string, string>>(); //KVPで [原文＝発音テキスト] になる
   public List<Dictionary<string, string>> MorphList_Original = new List<Dictionary<string, string>>(); //KVPで [原文＝発音テキスト] になる
  }

   //PRFに入っているMorphDataとテキストを合体させる
  public string RubiProcedure(string Morphbase_Text, List<Dictionary<string, string>> MorphData, bool fixedHeight, bool AssistSpirometry = false, bool returnHTML = true)
  {
   // Walks the morphs in order and finds each writtenForm in the text still left. Text before it
   // passes through unmarked, and the text is consumed up to the end of the word. For 私は食べる with
   // morphs 私/わたし and 食/た the output is ◤私|わたし◢は◤食|た◢べる, and the remaining べる is appended after
   // the loop.
   string TargetString = "";
   string RubiString = "";
   string morph_end_fin = "";
   bool exists_span = false;
   string morph_end = "";
   for (int i = 0; i < MorphData.Count; i++)
   {
    Dictionary<string, string> mDic = MorphData[i];
    Dictionary<string, string> mDicNext = new Dictionary<string, string>();
    if (i + 1 < MorphData.Count)
    {
     mDicNext = MorphData[i + 1];
    }
    else
    {
     mDicNext["writtenForm"] = "";
     mDicNext["spokenForm"] = "";
    }

    string TargetWord = mDic["writtenForm"];
    string TargetKanaX = mDic["spokenForm"];

    // 分からん部分を初期化
    morph_end = "";
    try
    {
     // A morph that is not in the remaining text adds nothing.
     if (Morphbase_Text.IndexOf(TargetWord) >= 0)
     {
      // 解析実行
      morph_end = Morphbase_Text.Substring(0, Morphbase_Text.IndexOf(TargetWord));
      Morphbase_Text = Morphbase_Text.Remove(0, morph_end.Length);
      Morphbase_Text = Morphbase_Text.Remove(0, TargetWord.Length);
      for (int si = 0; si < MorphData.Count; si++)
      {
       if (MorphData[si]["writtenForm"] == TargetWord)
       {
        TargetKanaX = mDic["spokenForm"];
       }
      }
      // 結果文字列に応答格納
      TargetString = TargetString + morph_end + TargetWord + morph_end_fin;
      // Entries marked アルファベット get a blank ruby.
      if ((mDic.ContainsKey("hinsi2")) && (mDic["hinsi2"] == "アルファベット"))
      {
       TargetKanaX = "*";
      }
      // A blank ruby uses a full-width space so that the marker pattern in Convert_DisplayString,
      // which needs one character other than | or ◢ on each side, still matches.
      if ((TargetKanaX == "*") || (TargetKanaX == "") || (TargetKanaX == TargetWord))
      {
       RubiString = RubiString + morph_end + "◤" + TargetWord + "|　" + "◢" + morph_end_fin;
      }
      else
      {
       RubiString = RubiString + morph_end + "◤" + TargetWord + "|" + TargetKanaX + "◢" + morph_end_fin;
      }
      exists_span = true;
     }
    }
    catch (Exception)
    {

    }
   }

   // When no marker was emitted and fixedHeight is set, an empty ruby is appended so the line
   // keeps ruby height.
   if (!(exists_span) & fixedHeight)
   {
    RubiString = RubiString + morph_end + "◤" + " | " + "◢";
   }
   TargetString = TargetString + Morphbase_Text;
   RubiString = RubiString + Morphbase_Text;
   // ░, ▒ and ▓ are turned back into CRLF, a space and a full-width space in both outputs.
   TargetString = TargetString.Replace("░", "\r\n");
   TargetString = TargetString.Replace("▒", " ");
   TargetString = TargetString.Replace("▓", "　");

   RubiString = RubiString.Replace("░", "\r\n");
   RubiString = RubiString.Replace("▒", " ");
   RubiString = RubiString.Replace("▓", "　");

   // With returnHTML false, the plain text without markers is returned.
   if (returnHTML == false)
   {
    return TargetString;
   }
   else
   {
    return RubiString;
   }
  }

  public string Convert_DisplayString(string Msg, string rubytag)
  {
   // HttpUtility encodes only markup characters and Latin-1 on every runtime (Mono's WebUtility
   // also encodes kana, kanji and the ◤◢ markers, which the match below needs as they are).
   var encodedMsg = System.Web.HttpUtility.HtmlEncode(Msg ?? "");
   var retstr = encodedMsg;

   // Group 1 is the word and group 2 the reading. With rubytag ruby1, ◤食|た◢ becomes <ruby
   // data-ruby="た" class=ruby><rb class=ruby1>食</rb><rt class=ruby1g>た</rt></ruby>.
   foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(encodedMsg, "◤(.*?[^\\|])\\|(.*?[^◢])◢", RegexOptions.Compiled))
   {
    var TagHTML = "<ruby data-ruby=\"" + m.Groups[2].ToString() + "\" class=ruby><rb class=" + rubytag + ">" + m.Groups[1].ToString() + "</rb><rt class=" + rubytag + "g>" + m.Groups[2].ToString() + "</rt></ruby>";
    // Replace changes every copy of the same marker, so a repeated match later finds nothing left
    // to replace.
    retstr = retstr.Replace(m.Groups[0].ToString(), TagHTML);
   }

   bool InsideTag = false;
   // Scanning right to left, a '>' is met before its '<', so InsideTag is true exactly while
   // inside a tag. Only spaces outside tags become &nbsp;, which keeps the spaces inside the
   // generated ruby attributes intact.
   for (int i = (retstr.Length - 1); i >= 0; i--)
   {
    if (retstr[i] == '>')
    {
     InsideTag = true;
    }
    else if (retstr[i] == '<')
    {
     InsideTag = false;
    }
    else if ((InsideTag == false) && (retstr[i] == ' '))
    {
     retstr = retstr.Remove(i, 1);
     retstr = retstr.Insert(i, "&nbsp;");
    }
   }

   // Line breaks survive encoding and become <br /> only after the space pass.
   retstr = retstr.Replace("\r\n", "<br />");
   return retstr;
  }
 }
}
