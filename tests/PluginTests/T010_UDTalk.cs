/*
 * Tests the room talk networking pieces and the caption helpers they carry. These are the
 * dictionary archiver pair, the TCP relay server with its client list, private flag, receive hook
 * and per-utterance timestamps, the UDP host detector, the markup converter and the utterance
 * container. Server starts a relay on a free loopback port, and each Peer connects a client that
 * records every command it decodes, so relay tests send from one peer and count arrivals at all of
 * them. Arrivals are awaited by polling with a timeout, and non-arrivals by a fixed sleep before
 * the count is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using UDTalk;
using Xunit;

namespace PluginTests
{
    public class T010_UDTalk
    {
        // 受け取ったコマンドを貯めるクライアント
        sealed class Peer : IDisposable
        {
            public readonly RoomTalkClient Client = new RoomTalkClient();
            public readonly List<Dictionary<string, object>> Received = new List<Dictionary<string, object>>();

            public Peer(int port)
            {
                // The handler is set before connecting so no early data is missed; it runs on the
                // receive thread, hence the lock that Count shares.
                Client.ReceiveData = (c, data) => { lock (Received) Received.Add(CommandUnarchiver.unarchiveCommand(data)); };
                Assert.True(Client.Connect("127.0.0.1", port));
                Client.BeginReceive();
            }

            public int Count { get { lock (Received) return Received.Count; } }
            public void Send(Dictionary<string, object> command) => Client.SendData(CommandArchiver.archiveCommand(command));
            public void Dispose() => Client.Close();
        }

        static RoomTalkServer Server(out int port)
        {
            port = TestSupport.FreePort();
            // Binds to loopback only, on a port found free just before.
            var server = new RoomTalkServer { Port = port };
            server.StartRoomTalkServer(IPAddress.Loopback);
            return server;
        }

        /// <summary>
        /// The list count is polled because clients are added and removed asynchronously.
        /// </summary>
        static void WaitClients(RoomTalkServer server, int n) => Assert.True(TestSupport.WaitFor(() => server.RoomTalkClientList.Count == n));

        [Fact]
        public void ArchiveRoundTripKeepsTextAndBytes()
        {
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0, 1, 2 };
            var back = CommandUnarchiver.unarchiveCommand(CommandArchiver.archiveCommand(new Dictionary<string, object> { ["text"] = "こんにちは", ["n"] = 3, ["image"] = png, ["none"] = null }));
            Assert.Equal("こんにちは", back["text"]);
            Assert.Equal(3L, back["n"]);
            Assert.Equal("", back["none"]);
            Assert.Equal(png, (byte[])back["image"]);
        }

        [Fact]
        public void ServerRelaysToEveryPublicClientWithOneTimestampPerUtterance()
        {
            var server = Server(out int port);
            int accepted = 0;
            // The third client to be accepted is made private; it must receive nothing from the
            // relay.
            server.AcceptClient = c => { if (++accepted == 3) c.IsPrivate = true; };
            using (var a = new Peer(port))
            {
                WaitClients(server, 1);
                using (var b = new Peer(port))
                {
                    WaitClients(server, 2);
                    using (var hidden = new Peer(port))
                    {
                        // AcceptClient runs after the client is listed; wait until it has made this one private.
                        Assert.True(TestSupport.WaitFor(() => accepted == 3));
                        // Taken before sending, so the server's stamp should fall between one
                        // second before and five seconds after.
                        double before = RoomTalkOperator.ConvertToUnixTimestamp(DateTime.Now);
                        a.Send(new Dictionary<string, object> { ["utteranceIdentifier"] = "u1", ["text"] = "one" });
                        // The sender a also receives its own message, so both counts reach one.
                        Assert.True(TestSupport.WaitFor(() => a.Count == 1 && b.Count == 1));
                        double stamp = (double)b.Received[0]["timestamp"];
                        Assert.InRange(stamp, before - 1, before + 5);
                        Assert.Equal("one", b.Received[0]["text"]);

                        // Every later command with id u1, whether from a peer or from the server,
                        // must carry the stamp first given to u1.
                        b.Send(new Dictionary<string, object> { ["utteranceIdentifier"] = "u1", ["text"] = "one more" });
                        Assert.True(TestSupport.WaitFor(() => a.Count == 2 && b.Count == 2));
                        server.SendData(new Dictionary<string, object> { ["utteranceIdentifier"] = "u1", ["text"] = "from server" });
                        server.SendData(new Dictionary<string, object> { ["utteranceIdentifier"] = "u2", ["text"] = "new" });
                        // The key timeStamp differs in case from timestamp, so the comparison
                        // shows no timestamp is added to a command without an utterance
                        // identifier.
                        server.SendData(new Dictionary<string, object> { ["timeStamp"] = 1.0, ["text"] = "no id" });
                        // Five each: "one", "one more" and the three server commands.
                        Assert.True(TestSupport.WaitFor(() => a.Count == 5 && b.Count == 5));
                        // Single throws if a text arrived twice, so this also checks each was
                        // delivered once.
                        Dictionary<string, object> Got(string text) => b.Received.Single(r => (string)r["text"] == text);
                        Assert.Equal(new object[] { stamp, stamp, stamp }, new[] { "one", "one more", "from server" }.Select(t => Got(t)["timestamp"]));
                        Assert.True((double)Got("new")["timestamp"] >= stamp);
                        Assert.False(Got("no id").ContainsKey("timestamp"));
                        // Gives the private client time to receive anything before its count is
                        // checked.
                        System.Threading.Thread.Sleep(200);
                        Assert.Equal(0, hidden.Count);
                    }
                }
            }
            server.StopRoomTalkServer();
        }

        [Fact]
        public void ReceiveDataReturningTrueStopsTheRelay()
        {
            var server = Server(out int port);
            var seen = new List<string>();
            // Returning true for "keep" consumes it, while "pass" is relayed, so the sender gets
            // back only "pass" while the hook sees both in order.
            server.ReceiveData = (c, d) => { lock (seen) seen.Add((string)d["text"]); return (string)d["text"] == "keep"; };
            int closed = 0;
            server.HandleClosed = c => closed++;
            using (var a = new Peer(port))
            {
                WaitClients(server, 1);
                a.Send(new Dictionary<string, object> { ["text"] = "keep" });
                a.Send(new Dictionary<string, object> { ["text"] = "pass" });
                Assert.True(TestSupport.WaitFor(() => a.Count == 1));
                System.Threading.Thread.Sleep(200);
                Assert.Equal("pass", a.Received.Single()["text"]);
                Assert.Equal(new[] { "keep", "pass" }, seen);
            }
            // The peer closing its end takes it off the list, with one HandleClosed.
            WaitClients(server, 0);
            Assert.Equal(1, closed);
            server.StopRoomTalkServer();
        }

        [Fact]
        public void DetectorReportsHostsAgainOnlyForANewPublishToken()
        {
            var detector = new RoomTalkDetector();
            var reports = new List<string>();
            // Each report is flattened to "sender=name:port" strings so it can be compared as one
            // string.
            detector.HostsInfoReceived = (d, hosts) => { lock (reports) reports.Add(string.Join(",", hosts.Select(h => h.Key + "=" + string.Join("+", h.Value.Select(x => x["name"] + ":" + x["portNo"]))))); };
            detector.Start(new IPEndPoint(IPAddress.Loopback, 0));
            using (var udp = new UdpClient())
            {
                void Announce(string token)
                {
                    byte[] data = CommandArchiver.archiveCommand(new Dictionary<string, object>
                    {
                        ["protocol"] = "_roomtalk", ["publishToken"] = token,
                        ["hosts"] = new[] { new Dictionary<string, object> { ["name"] = "Room", ["hostName"] = "h", ["portNo"] = 9999, ["password"] = "" } },
                    });
                    // Announcements go to the fixed port 51947 while the detector was started on
                    // port 0, so the test relies on the detector listening there.
                    udp.Send(data, data.Length, "127.0.0.1", 51947);
                }
                Announce("t1");
                Assert.True(TestSupport.WaitFor(() => { lock (reports) return reports.Count == 1; }));
                Assert.Equal("127.0.0.1=Room:9999", reports[0]);
                // Repeating token t1 yields no second report within the sleep; t2 yields one.
                Announce("t1");
                System.Threading.Thread.Sleep(300);
                Assert.Single(reports);
                Announce("t2");
                Assert.True(TestSupport.WaitFor(() => { lock (reports) return reports.Count == 2; }));
            }
            detector.Stop();
        }

        [Fact]
        public void MarkupBecomesHtmlAndText()
        {
            // {\r1} word {\r2} reading {\r0} becomes ruby markup, and {\i1}…{\i0} becomes italics.
            Assert.Equal("<ruby><rb>漢字</rb><rt>かんじ</rt></ruby>を", OxkConverter.makeHTML("{\\r1}漢字{\\r2}かんじ{\\r0}を", "", "", "", ""));
            Assert.Equal("a<i>b</i>c", OxkConverter.makeHTML("a{\\i1}b{\\i0}c", "", "", "", ""));
            // A colour tag opens a font element whose colour is asserted here as #FF0000.
            Assert.Equal("black<font color=\"#FF0000\">red</font>", OxkConverter.makeHTML("black{\\c&H00FF0000&}red", "", "", "", ""));
            // The sixth argument is a template whose {$fontSize} and {$subtitle} take the fourth
            // argument and the converted text; \N becomes <br />.
            Assert.Equal("<p style=\"font-size:200%\">x&nbspy<br />z</p>", OxkConverter.makeHTML("x y\\Nz", "", "", "200%", "", "<p style=\"font-size:{$fontSize}\">{$subtitle}</p>"));
            // Plain-text conversion drops the reading and all tags and turns \N into a newline.
            Assert.Equal("漢字を斜体\nblackred", OxkConverter.makeHTMLtoText("{\\r1}漢字{\\r2}かんじ{\\r0}を{\\i1}斜体{\\i0}\\Nblack{\\c&H00FF0000&}red"));
            Assert.Equal("ab", OxkConverter.makeHTMLtoText("a{\\c&HFF&}b"));
        }

        [Fact]
        public void UtteranceHoldsItsPartsTextAndPhase()
        {
            var u = new UtteranceContainer();
            int changed = 0;
            u.PropertyChanged += (s, e) => changed++;
            u.Add(new Dictionary<string, object> { ["utteranceIdentifier"] = "u1", ["text"] = "こん", ["phase"] = "recognizing" });
            u.Add(new Dictionary<string, object> { ["utteranceIdentifier"] = "u2", ["oxk"] = JsonConvert.SerializeObject(new { Text = "{\\r1}日{\\r2}ひ{\\r0}{\\i1}は{\\i0}" }), ["phase"] = "finalized" });
            Assert.Equal("u1", u.utteranceIdentifier);
            // Text joins the parts: "こん" plus the oxk markup reduced to plain text, with its
            // reading dropped, gives "こん日は".
            Assert.Equal("こん日は", u.Text);
            Assert.True(u.IsText);
            Assert.False(u.IsImage);
            Assert.Equal("finalized", u.phase);
            // Update with id u1 replaces only that part's text, giving "今日は".
            u.Update(new Dictionary<string, object> { ["utteranceIdentifier"] = "u1", ["text"] = "今" });
            Assert.Equal("今日は", u.Text);
            // The two Adds and the Update together raise exactly one PropertyChanged.
            Assert.Equal(1, changed);

            var image = new UtteranceContainer();
            // A part with neither text nor oxk leaves Text null and counts as an image.
            image.Add(new Dictionary<string, object> { ["utteranceIdentifier"] = "i1", ["phase"] = "direct" });
            Assert.Null(image.Text);
            Assert.True(image.IsImage);
        }
    }
}
