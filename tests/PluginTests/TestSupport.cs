/*
 * Helpers for plugin tests that run against loopback sockets, temporary folders and WinForms
 * dialogs. OscListener receives and parses UDP OSC packets sent to it, Serve answers HTTP requests
 * on a background thread, and Load writes an optional JSON config before calling the plugin's
 * onLoad. WhenDialogOpens and WaitFor both rely on the WinForms message loop running, either
 * inside a modal dialog or through WaitFor's DoEvents. Test parallelization is disabled for the
 * assembly, so tests never share the static pending timer at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PluginTests
{
    // OSC を受け取る 127.0.0.1 の UDP ポート
    sealed class OscListener : IDisposable
    {
        /// <summary>
        /// Binding to port 0 lets the OS choose a free port, which Port reports so a plugin can be
        /// pointed at it.
        /// </summary>
        readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        public int Port => ((IPEndPoint)udp.Client.LocalEndPoint).Port;

        // 次のメッセージ（来なければ null）
        public Rug.Osc.OscMessage Next(int ms = 3000)
        {
            // With a timeout set, Receive throws SocketException when nothing arrives, and the
            // catch turns that into null.
            udp.Client.ReceiveTimeout = ms;
            try
            {
                IPEndPoint from = null;
                byte[] data = udp.Receive(ref from);
                return Rug.Osc.OscMessage.Read(data, data.Length);
            }
            catch (SocketException) { return null; }
        }

        public void Dispose() => udp.Close();
    }

    static class TestSupport
    {
        public static string TempDir()
        {
            // The "N" GUID format gives 32 hex digits without hyphens, so each call gets a new,
            // distinct folder.
            string dir = Path.Combine(Path.GetTempPath(), "plugintests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // モーダルダイアログが開いたら set を呼んで、その結果 (OK/Cancel) で閉じる
        static System.Windows.Forms.Timer pending;

        public static void WhenDialogOpens(Func<Form, DialogResult> set)
        {
            // Only the newest request is kept, so an earlier watcher cannot answer a dialog meant
            // for a later one.
            pending?.Stop();
            var timer = pending = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // This runs every 50 ms until a modal form appears, and ticks fire only while a
                // message loop is pumping.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Modal);
                if (f == null) return;
                timer.Stop();
                timer.Dispose();
                // Setting DialogResult on a modal form closes it, and ShowDialog returns that
                // value.
                f.DialogResult = set(f);
            };
            timer.Start();
        }

        // プラグインを作って onLoad する（config があれば NAME.config として先に書く）
        public static T Load<T>(string dir, string configName, object config) where T : new()
        {
            if (config != null) File.WriteAllText(Path.Combine(dir, configName + ".config"), Newtonsoft.Json.JsonConvert.SerializeObject(config));
            var pf = new T();
            // The config and plugin folders are both set to dir, so the config file written above
            // is the one the plugin finds.
            typeof(T).GetMethod("onLoad").Invoke(pf, new object[] { new Dictionary<string, object> { ["ConfigFolder"] = dir, ["PluginFolder"] = dir } });
            return pf;
        }

        // ホストの UpdateText メッセージ（texts は Text1 から順に、Text6 は "six"）
        public static Dictionary<string, object> Caption(bool fixedText, bool translation, params string[] texts)
        {
            var m = new Dictionary<string, object> { ["TextFixed"] = fixedText, ["UpdateTranslation"] = translation, ["ShowCaptionMode"] = 0, ["Text6"] = "six" };
            // For example, Caption(false, true, "a", "b") sets Text1 "a", Text2 "b", Text3 to
            // Text5 "" and Text6 "six".
            for (int i = 1; i <= 5; i++) m["Text" + i] = i <= texts.Length ? texts[i - 1] : "";
            return m;
        }

        // 単色の画像ファイルを作る
        public static string ImageFile(string path, System.Drawing.Color color)
        {
            using (var bmp = new System.Drawing.Bitmap(8, 8))
            {
                // The Graphics is disposed before Save so that the drawing is complete.
                using (var g = System.Drawing.Graphics.FromImage(bmp)) g.Clear(color);
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Pixel (1,1) lies inside the 8x8 images that ImageFile makes, so on a single-colour image
        /// it gives that colour.
        /// </summary>
        public static int Argb(System.Drawing.Image image) => ((System.Drawing.Bitmap)image).GetPixel(1, 1).ToArgb();

        // メッセージボックスの本文（Mono の MessageBoxForm は本文を内部フィールドに持つ）
        public static string ShownText(Form f) =>
            string.Join("\n", f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(x => x.FieldType == typeof(string)).Select(x => (string)x.GetValue(f)));

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            // The listener is stopped at once, so the port is released for the caller to bind.
            l.Stop();
            return port;
        }

        // 127.0.0.1 の小さな HTTP サーバー（テストが自分で止める）
        public static HttpListener Serve(Func<HttpListenerRequest, (int status, string type, byte[] body)> answer, out string baseUrl)
        {
            // HttpListener prefixes must end with "/".
            baseUrl = "http://127.0.0.1:" + FreePort() + "/";
            var http = new HttpListener();
            http.Prefixes.Add(baseUrl);
            http.Start();
            new Thread(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext c;
                    // GetContext throws once the test stops the listener, which ends this thread.
                    try { c = http.GetContext(); } catch (Exception) { return; }
                    // Requests are handled one at a time on this thread, so answer runs off the
                    // test thread.
                    var (status, type, body) = answer(c.Request);
                    c.Response.StatusCode = status;
                    c.Response.ContentType = type;
                    c.Response.OutputStream.Write(body, 0, body.Length);
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return http;
        }

        // 条件が満たされるまでメッセージを回して待つ
        public static bool WaitFor(Func<bool> done, int ms = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            // DoEvents lets WinForms timers and posted callbacks run while waiting.
            while (!done() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            // done is checked once more, so a condition that becomes true at the deadline still
            // counts.
            return done();
        }
    }
}
