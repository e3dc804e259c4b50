// Stand-in for the motion-capture program that speaks the VMC protocol (OSC over UDP) and for
// other OSC peers: "VmcStub PORT" prints every OSC message that arrives on 127.0.0.1:PORT;
// "VmcStub send PORT ADDRESS [ARG…]" sends one message (whole numbers go as ints) to 127.0.0.1:PORT.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Rug.Osc;

static class Program
{
    static int Main(string[] args)
    {
        if (args.Length >= 3 && args[0] == "send")
        {
            object[] values = args.Skip(3).Select(a => int.TryParse(a, out int i) ? (object)i : a).ToArray();
            byte[] data = new OscMessage(args[2], values).ToByteArray();
            using (var udp = new UdpClient()) udp.Send(data, data.Length, "127.0.0.1", int.Parse(args[1]));
            return 0;
        }
        if (args.Length != 1)
        {
            Console.Error.WriteLine("usage: VmcStub PORT | VmcStub send PORT ADDRESS [ARG...]");
            return 2;
        }
        using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, int.Parse(args[0]))))
        {
            Console.WriteLine("listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                IPEndPoint from = null;
                byte[] data = udp.Receive(ref from);
                try { Console.WriteLine(OscMessage.Read(data, data.Length)); }
                catch (FormatException ex) { Console.WriteLine("not OSC: " + ex.Message); }
                Console.Out.Flush();
            }
        }
    }
}
