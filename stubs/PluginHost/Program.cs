// Stand-in for the speech-caption host program (not the real host): it loads one plugin DLL,
// creates its PluginFunction by reflection, and calls its hooks as the host does, driven by
// commands on standard input: config, enable, disable, say TEXT, quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace PluginHost
{
    static class Program
    {
        static object plugin;
        static Type type;
        static string[] langs = { "ja", "en", "zh", "ko", "fr" };

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: PluginHost PLUGIN.dll CONFIGDIR [--version \"Version 1.00\"] [--lang ja,en,zh,ko,fr]");
                return 2;
            }
            string dll = Path.GetFullPath(args[0]), config = Path.GetFullPath(args[1]), version = "Version 1.00";
            for (int i = 2; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--version") version = args[i + 1];
                if (args[i] == "--lang") langs = args[i + 1].Split(',');
            }
            Directory.CreateDirectory(config);
            type = Assembly.LoadFrom(dll).GetTypes().First(t => t.Name == "PluginFunction");
            plugin = Activator.CreateInstance(type);
            Call("onLoad", new Dictionary<string, object> { ["ConfigFolder"] = config, ["PluginFolder"] = Path.GetDirectoryName(dll), ["Version"] = version });

            var ui = new Form();
            IntPtr handle = ui.Handle;
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    string cmd = line.Trim();
                    if (cmd.Length == 0) continue;
                    ui.Invoke((Action)(() => Run(cmd)));
                }
                ui.Invoke((Action)(() => { Call("onTerminate", new Dictionary<string, object>()); Application.ExitThread(); }));
            }) { IsBackground = true }.Start();
            Application.Run();
            return 0;
        }

        static void Run(string cmd)
        {
            if (cmd == "config") Call("onRequestConfigWindow");
            else if (cmd == "enable") Call("onEnabled", new Dictionary<string, object>());
            else if (cmd == "disable") Call("onDisabled", new Dictionary<string, object>());
            else if (cmd.StartsWith("say ")) Say(cmd.Substring(4));
            else Console.WriteLine("unknown command: " + cmd);
        }

        static void Say(string text)
        {
            var recognized = Call("PostRecognition", new Dictionary<string, object> { ["Text"] = text }) as string;
            if (recognized != null) text = recognized;
            var update = new Dictionary<string, object> { ["TextFixed"] = true, ["UpdateTranslation"] = false, ["ShowCaptionMode"] = 0, ["Text1"] = text, ["Text6"] = text };
            for (int i = 2; i <= 5; i++) update["Text" + i] = "";
            Call("UpdateText", update);

            var texts = new Dictionary<string, object> { ["LanguageNative"] = Lang(0) };
            for (int i = 1; i <= 4; i++) { texts["Text" + i] = text; texts["Language" + i] = Lang(i); }
            Hand(Call("PreTranslation", new Dictionary<string, object>(texts)), texts);
            // 翻訳は行わない（そのまま返す）
            Hand(Call("PostTranslation", new Dictionary<string, object>(texts)), texts);

            update = new Dictionary<string, object> { ["TextFixed"] = true, ["UpdateTranslation"] = true, ["ShowCaptionMode"] = 0, ["Text1"] = text, ["Text6"] = text };
            for (int i = 2; i <= 5; i++) update["Text" + i] = texts["Text" + (i - 1)];
            Call("UpdateText", update);

            var send = new Dictionary<string, object>();
            for (int i = 1; i <= 6; i++)
            {
                send["Text" + i] = update["Text" + i];
                send["Lang" + i] = i >= 2 && i <= 5 ? Lang(i - 1) : Lang(0);
            }
            Call("beforeSendInjection", send);
        }

        static string Lang(int i) => i < langs.Length ? langs[i] : "";

        static void Hand(object result, Dictionary<string, object> texts)
        {
            if (result is Dictionary<string, object> r)
                for (int i = 1; i <= 4; i++) if (r.ContainsKey("Text" + i)) texts["Text" + i] = r["Text" + i];
        }

        // フックを名前で探して呼ぶ（無ければ飛ばす）
        static object Call(string name, Dictionary<string, object> message = null)
        {
            MethodInfo m = type.GetMethod(name);
            if (m == null) return null;
            object[] args = new object[0];
            if (m.GetParameters().Length == 1)
            {
                Type p = m.GetParameters()[0].ParameterType;
                object arg = message;
                if (!p.IsInstanceOfType(message))
                {
                    arg = Activator.CreateInstance(p);
                    p.GetProperty("Text").SetValue(arg, JsonConvert.SerializeObject(message));
                }
                args = new[] { arg };
            }
            object result;
            try { result = m.Invoke(plugin, args); }
            catch (TargetInvocationException ex) { Console.WriteLine(name + " threw " + ex.InnerException); return null; }
            if (m.ReturnType != typeof(void))
            {
                object shown = result?.GetType().GetProperty("Text") != null && !(result is string) ? result.GetType().GetProperty("Text").GetValue(result) : JsonConvert.SerializeObject(result);
                Console.WriteLine(name + " -> " + shown);
            }
            Console.Out.Flush();
            return result;
        }
    }
}
