// Example: a room server on 127.0.0.1, a client that sends it one archived command and prints the
// echo (with the timestamp the server adds), then a subtitle markup string turned into HTML and text.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using UDTalk;

static class Program
{
    static void Main()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var server = new RoomTalkServer { Port = port };
        server.StartRoomTalkServer(IPAddress.Loopback);

        var echoed = new ManualResetEventSlim();
        var client = new RoomTalkClient();
        client.ReceiveData = (c, data) =>
        {
            Console.WriteLine("echo: " + JsonConvert.SerializeObject(CommandUnarchiver.unarchiveCommand(data)));
            echoed.Set();
        };
        if (!client.Connect("127.0.0.1", port))
        {
            Console.WriteLine("could not connect");
            return;
        }
        client.BeginReceive();
        Thread.Sleep(200);
        client.SendData(CommandArchiver.archiveCommand(new Dictionary<string, object> { ["utteranceIdentifier"] = "u1", ["text"] = "こんにちは", ["phase"] = "finalized" }));
        Console.WriteLine(echoed.Wait(5000) ? "" : "no echo");
        client.Close();
        server.StopRoomTalkServer();

        string markup = "{\\r1}漢字{\\r2}かんじ{\\r0}の{\\i1}斜体{\\i0}と black{\\c&H00FF0000&}red";
        Console.WriteLine("markup: " + markup);
        Console.WriteLine("html:   " + OxkConverter.makeHTML(markup, "left", "center", "200%", "768px"));
        Console.WriteLine("text:   " + OxkConverter.makeHTMLtoText(markup));
    }
}
