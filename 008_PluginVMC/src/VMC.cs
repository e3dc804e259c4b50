/*
 * Sends and receives VMC OSC messages over one UDP socket. Start binds the socket on every local
 * address and starts a background thread, which parses each datagram and passes it to OnMessage.
 * SendMessage reuses that socket, and Stop closes it, which ends the receive loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Rug.Osc;

namespace VMC_Websocket_OBS
{
    /// <summary>
    /// VMCプロトコル（OSC over UDP）の送受信
    /// </summary>
    public class VMC
    {
        /// <summary>
        /// 受信したメッセージを渡す先（受信スレッドから呼ばれます）
        /// </summary>
        public Action<OscMessage> OnMessage;

        /// <summary>
        /// Null before Start and after Stop; SendMessage depends on this to detect the not-started
        /// state.
        /// </summary>
        private UdpClient client;

        /// <summary>
        /// 指定ポートで受信を始めます（送信もこのソケットから行います）
        /// </summary>
        public void Start(int port)
        {
            // Binding fails with SocketException if another socket already holds the port.
            var socket = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            client = socket;
            // The thread gets the local socket, not the field, so it keeps working on its own
            // socket after Stop sets the field to null. IsBackground keeps it from holding the
            // process open.
            new Thread(() => Receive(socket)) { IsBackground = true, Name = "VMC receive " + port }.Start();
        }

        public void Stop()
        {
            // Closing the socket makes the Receive call blocked on the thread throw, which ends
            // the loop.
            client?.Close();
            client = null;
        }

        /// <summary>
        /// Start で開いたソケット（localPort）から ip:port へ 1 パケットで送信します
        /// </summary>
        public void SendMessage(OscMessage msg, string ip, int port, int localPort)
        {
            // localPort appears only in this message; packets leave from whatever port client is
            // bound to.
            UdpClient socket = client ?? throw new InvalidOperationException("VMC is not started on port " + localPort);
            byte[] data = msg.ToByteArray();
            // The whole encoded message goes out as one datagram.
            socket.Send(data, data.Length, ip, port);
        }

        private void Receive(UdpClient socket)
        {
            while (true)
            {
                byte[] data;
                try
                {
                    IPEndPoint from = null;
                    data = socket.Receive(ref from);
                }
                catch (Exception)
                {
                    // Any receive exception ends the thread, not only the one that Close causes.
                    return;     // Stop で閉じられた
                }
                try
                {
                    // Handlers run on this receive thread; parse errors and handler exceptions are
                    // both caught below, so one bad packet does not stop reception.
                    OnMessage?.Invoke(OscMessage.Read(data, data.Length));
                }
                catch (Exception e)
                {
                    Console.WriteLine("■VMC受信エラー：" + e.Message);
                }
            }
        }
    }
}
