/*
 * Exercises the Bouyomi plugin's PluginFunction directly. Each test loads it from a temporary
 * config folder with optional settings, feeds caption updates to UpdateText, and inspects what
 * arrives at a loopback TcpListener standing in for the speech program's TCP or HTTP port. One
 * test instead checks that dialog settings survive onTerminate and a fresh load. A connection that
 * does not arrive within the wait counts as nothing spoken.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using OBSFilePlugin;
using Xunit;

namespace PluginTests
{
    public class T001_Bouyomi
    {
        static PluginFunction Load(string dir, object config = null) => TestSupport.Load<PluginFunction>(dir, "Plugin_Bouyomi", config);

        static Dictionary<string, object> Update(bool fixedText, bool translation, string text1, params string[] more) => TestSupport.Caption(fixedText, translation, new[] { text1 }.Concat(more).ToArray());

        // 1 接続ぶんのバイト列を受け取る（来なければ null）
        static byte[] Receive(TcpListener listener, int ms = 1500)
        {
            // Polls Pending for up to ms. CopyTo then reads until the plugin closes the
            // connection, so each call takes exactly one utterance and the plugin must close after
            // sending.
            if (!TestSupport.WaitFor(listener.Pending, ms)) return null;
            using (var client = listener.AcceptTcpClient())
            using (var ms2 = new MemoryStream())
            {
                client.GetStream().CopyTo(ms2);
                return ms2.ToArray();
            }
        }

        static TcpListener Listen()
        {
            // Port 0 lets the system pick a free port, which the tests read back from
            // LocalEndpoint.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            return l;
        }

        [Fact]
        public void SettingsRoundTripThroughDialogTerminateAndLoad()
        {
            string dir = TestSupport.TempDir();
            var pf = Load(dir);
            TestSupport.WhenDialogOpens(f =>
            {
                var cw = (ConfigWindow)f;
                cw.TTS_SpeakMode.SelectedIndex = 3; cw.BouyoumiMethod.SelectedIndex = 1;
                cw.BouyomiID.Value = 2; cw.BouyomiVolume.Value = 50; cw.BouyomiSpeed.Value = 80; cw.BouyomiTone.Value = 90; cw.BouyomiDelay.Value = 1;
                return DialogResult.OK;
            });
            pf.onRequestConfigWindow();
            // Volume 7 is cancelled, so the asserted 50 shows that a cancelled dialog must leave
            // the stored settings alone.
            TestSupport.WhenDialogOpens(f => { ((ConfigWindow)f).BouyomiVolume.Value = 7; return DialogResult.Cancel; });
            pf.onRequestConfigWindow();
            pf.onTerminate(new Dictionary<string, object>());

            var again = Load(dir);
            ConfigWindow shown = null;
            TestSupport.WhenDialogOpens(f => { shown = (ConfigWindow)f; return DialogResult.Cancel; });
            again.onRequestConfigWindow();
            Assert.Equal(3, shown.TTS_SpeakMode.SelectedIndex);
            Assert.Equal(1, shown.BouyoumiMethod.SelectedIndex);
            // BouyomiPort is never set, so 50080 is the expected default; the order is port, ID,
            // volume, speed, tone, delay.
            Assert.Equal(new decimal[] { 50080, 2, 50, 80, 90, 1 },
                new[] { shown.BouyomiPort.Value, shown.BouyomiID.Value, shown.BouyomiVolume.Value, shown.BouyomiSpeed.Value, shown.BouyomiTone.Value, shown.BouyomiDelay.Value });
        }

        [Fact]
        public void TcpPacketCarriesEveryFieldLittleEndian()
        {
            var listener = Listen();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var pf = Load(TestSupport.TempDir(), new { BouyoumiMethod = 0, BouyomiPort = port, BouyomiID = 3, BouyomiVolume = 80, BouyomiSpeed = 110, BouyomiTone = 95 });
            pf.UpdateText(Update(true, false, "あいう"));
            var r = new BinaryReader(new MemoryStream(Receive(listener)));
            listener.Stop();
            // BinaryReader reads little-endian, so matching values prove the byte order. The
            // expected order is command 1, speed 110, tone 95, volume 80, voice 3, not the order
            // the settings were given in.
            Assert.Equal(new short[] { 1, 110, 95, 80, 3 }, new[] { r.ReadInt16(), r.ReadInt16(), r.ReadInt16(), r.ReadInt16(), r.ReadInt16() });
            Assert.Equal(0, r.ReadByte());
            // Three kana of three UTF-8 bytes each give a length of 9.
            Assert.Equal(9, r.ReadInt32());
            Assert.Equal("あいう", Encoding.UTF8.GetString(r.ReadBytes(9)));
        }

        [Fact]
        public void HttpRequestCarriesUrlEncodedText()
        {
            var listener = Listen();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var pf = Load(TestSupport.TempDir(), new { BouyoumiMethod = 1, BouyomiPort = port, BouyomiID = 1, BouyomiVolume = 60, BouyomiSpeed = 100, BouyomiTone = 100 });
            pf.UpdateText(Update(true, false, "テスト です&"));
            // Accepted only after UpdateText returns, so the connection waits in the listener's
            // backlog; only the request line is read.
            Task<TcpClient> accept = listener.AcceptTcpClientAsync();
            Assert.True(accept.Wait(5000));
            using (var client = accept.Result)
            {
                string line = new StreamReader(client.GetStream()).ReadLine();
                // The space and the ampersand in the text must be escaped, so the ampersand does
                // not start a new query parameter.
                Assert.Equal("GET /talk?text=" + WebUtility.UrlEncode("テスト です&") + "&voice=1&volume=60&speed=100&tone=100 HTTP/1.1", line);
                Assert.Contains("%E3%83%86", line);
            }
            listener.Stop();
        }

        [Fact]
        public void SpeakModeChoosesWhichUpdateAndTextIsSpoken()
        {
            var listener = Listen();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            string dir = TestSupport.TempDir();
            var mode2 = Load(dir, new { TTS_SpeakMode = 2, BouyomiPort = port });
            mode2.UpdateText(Update(true, true, "native", "t1", "t2", "t3", "t4"));
            Assert.EndsWith("t2", Encoding.UTF8.GetString(Receive(listener)));
            mode2.UpdateText(Update(true, false, "native"));
            // Mode 2 must ignore a non-translation update; 500 ms without a connection counts as
            // silence.
            Assert.Null(Receive(listener, 500));

            var mode0 = Load(dir, new { TTS_SpeakMode = 0, BouyomiPort = port });
            mode0.UpdateText(Update(true, true, "native", "t1", "t2", "t3", "t4"));
            mode0.UpdateText(Update(false, false, "partial"));
            mode0.UpdateText(Update(true, false, "", "x"));
            // Three updates are sent but only one is received. A send for the translation update
            // or the unfixed one would be read here and fail the check. The text must also come
            // from Text6, not from the second text "x".
            Assert.EndsWith("six", Encoding.UTF8.GetString(Receive(listener)));
            var empty = Update(true, false, "");
            empty["Text6"] = "";
            mode0.UpdateText(empty);
            // With Text1 and Text6 both empty, nothing may be sent.
            Assert.Null(Receive(listener, 500));
            listener.Stop();
        }
    }
}
