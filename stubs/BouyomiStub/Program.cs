// Stand-in for the speech program Bouyomi-chan (not a speech engine): it listens on 127.0.0.1
// on a TCP port and an HTTP port (BouyomiStub [TCPPORT] [HTTPPORT], defaults 50001 and 50080),
// decodes each utterance that arrives and prints it with its parameters.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BouyomiStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            int tcpPort = args.Length > 0 ? int.Parse(args[0]) : 50001;
            int httpPort = args.Length > 1 ? int.Parse(args[1]) : 50080;
            var tcp = new TcpListener(IPAddress.Loopback, tcpPort);
            var http = new TcpListener(IPAddress.Loopback, httpPort);
            tcp.Start();
            http.Start();
            Console.WriteLine("listening tcp " + tcpPort + " http " + httpPort);
            new Thread(() => { while (true) Serve(tcp.AcceptTcpClient(), ReadPacket); }) { IsBackground = true }.Start();
            while (true) Serve(http.AcceptTcpClient(), ReadHttp);
        }

        static void Serve(TcpClient client, Func<NetworkStream, string> read)
        {
            using (client)
            {
                try { Console.WriteLine(read(client.GetStream())); }
                catch (Exception ex) { Console.WriteLine("bad request: " + ex.Message); }
                Console.Out.Flush();
            }
        }

        // int16 command, speed, tone, volume, voice; byte encoding (the plugin sends 0, UTF-8); int32 length; text
        static string ReadPacket(NetworkStream stream)
        {
            var r = new BinaryReader(stream);
            // Every packet is read in the talk layout. Bouyomi-chan's other commands, such as
            // skip, carry only the command, so here they end as a bad request.
            short command = r.ReadInt16(), speed = r.ReadInt16(), tone = r.ReadInt16(), volume = r.ReadInt16(), voice = r.ReadInt16();
            byte code = r.ReadByte();
            int length = r.ReadInt32();
            byte[] bytes = r.ReadBytes(length);
            // The code byte is ignored and the text is always read as UTF-8, unlike Bouyomi-chan,
            // which also takes UTF-16 or Shift-JIS by it.
            return $"tcp command={command} speed={speed} tone={tone} volume={volume} voice={voice} code={code} text={Encoding.UTF8.GetString(bytes)}";
        }

        // GET /talk?text=...&voice=...
        static string ReadHttp(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string request = reader.ReadLine();
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string target = request.Split(' ')[1];
            int q = target.IndexOf('?');
            var sb = new StringBuilder("http path=" + (q < 0 ? target : target.Substring(0, q)));
            if (q >= 0)
                foreach (string pair in target.Substring(q + 1).Split('&'))
                {
                    string[] kv = pair.Split(new[] { '=' }, 2);
                    sb.Append(" " + WebUtility.UrlDecode(kv[0]) + "=" + (kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : ""));
                }
            byte[] body = Encoding.UTF8.GetBytes("OK");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            return sb.ToString();
        }
    }
}
