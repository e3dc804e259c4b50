/*
 * Wraps one TCP connection whose messages are framed by a 4-byte big-endian length. Receiving runs
 * on socket async callbacks: OnReadSocket appends incoming bytes to receiveBuffer, cuts out
 * complete frames and passes each to ReceiveData. Sending is queued: SendData frames the payload
 * into sendDataList, and a background thread started by BeginReceive drains it in order. A socket
 * must exist (constructor or Connect) before BeginReceive, and BeginReceive must run before
 * SendData, which drops data while the send thread is not running. Close, the read callback and
 * the send thread can each end the connection, and RaiseCloseSocket reports it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.IO;
using Newtonsoft.Json;

namespace UDTalk
{
    public class RoomTalkClient
    {
        public delegate void ReceiveDataDelegate(RoomTalkClient client, byte[] data);
        public delegate void CloseSocketDelegate(RoomTalkClient client);

        /// <summary>
        /// Called on the socket's callback thread for each complete frame, without its length
        /// prefix, before the frame is removed from receiveBuffer.
        /// </summary>
        public ReceiveDataDelegate ReceiveData;
        public CloseSocketDelegate CloseSocket;

        Socket currentSocket;
        private byte[] buffer = new byte[BUFFER_SIZE];
        private const int BUFFER_SIZE = 8192;
        private const int MAX_DATA_LENGTH = 10485760; //10MB
        /// <summary>
        /// Bytes received but not yet consumed. currentDataLength holds the length of the frame
        /// being assembled once its prefix is read, and 0 means the next 4 bytes are a prefix.
        /// </summary>
        private List<byte> receiveBuffer;
        private int currentDataLength;

        private readonly object sendDataListSyncObject = new object();
        private readonly ManualResetEventSlim sendDataEvent = new ManualResetEventSlim();
        private Thread sendDataThread;
        /// <summary>
        /// Set by Close or by a fatal send error; volatile so the send thread sees it without
        /// taking a lock.
        /// </summary>
        private volatile bool abortSendDataThread;
        /// <summary>
        /// 0 until CloseSocket has been raised, then 1; only BeginReceive resets it.
        /// </summary>
        private int closeSocketRaised;
        private readonly List<Dictionary<string, object>> sendDataList = new List<Dictionary<string, object>>();

        public bool IsPrivate = false;

        public RoomTalkClient(Socket socket)
        {
            receiveBuffer = new List<byte>();
            currentSocket = socket;
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        }
        public RoomTalkClient()
        {
            receiveBuffer = new List<byte>();
        }

        /// <summary>
        /// Replaces any current socket with a new IPv4 TCP connection. IPs must be a literal
        /// address, since it goes through IPAddress.Parse, and any parse or connect failure returns
        /// false with currentSocket left null.
        /// </summary>
        public bool Connect(string IPs, int Port)
        {
            if (currentSocket != null)
            {
                currentSocket.Close();
                currentSocket = null;
            }

            try
            {
                currentSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                currentSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                IPAddress serverIP = IPAddress.Parse(IPs);
                currentSocket.Connect(serverIP, Port);

            }
            catch (Exception e)
            {
                currentSocket?.Close();
                currentSocket = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts the send thread and the first asynchronous read, and OnReadSocket re-arms each
        /// later read. Resetting the event and closeSocketRaised lets a client reused after Close
        /// raise CloseSocket again.
        /// </summary>
        public void BeginReceive()
        {
            currentSocket.SendBufferSize = BUFFER_SIZE;
            currentSocket.ReceiveBufferSize = BUFFER_SIZE;
            currentSocket.Ttl = 128;

            this.sendDataEvent.Reset();
            this.abortSendDataThread = false;
            this.closeSocketRaised = 0;
            this.sendDataThread = new Thread(loop);
            this.sendDataThread.IsBackground = true;
            this.sendDataThread.Priority = ThreadPriority.Normal;
            this.sendDataThread.Start();

            try
            {
                currentSocket.BeginReceive(buffer, 0, BUFFER_SIZE, SocketFlags.None, new AsyncCallback(OnReadSocket), this);
            }
            catch (Exception e)
            {
                // Nothing will be read, so the connection is closed; the send thread then ends
                // and raises CloseSocket.
                Close();
            }
        }

        /// <summary>
        /// Stops the send thread and wakes it out of Wait. The thread then calls Close again and
        /// raises CloseSocket, and that second call finds currentSocket null. CloseSocket is raised
        /// here directly only when Shutdown or Close throws.
        /// </summary>
        public void Close()
        {
            this.abortSendDataThread = true;

            if (this.sendDataThread?.IsAlive == true)
            {
                this.sendDataEvent.Set();
            }

            try
            {
                if (currentSocket != null)
                {
                    currentSocket?.Shutdown(SocketShutdown.Both);
                    currentSocket?.Close();
                    currentSocket = null;
                }
            }
            catch (Exception e)
            {
                // Shutdown throws on a connection that is already reset; the socket is closed
                // all the same.
                currentSocket?.Close();
                currentSocket = null;
                RaiseCloseSocket();
            }
        }

        /// <summary>
        /// Prefixes data with its 4-byte length, byte-reversed the same way OnReadSocket decodes
        /// it, and queues it. The call returns before anything is written.
        /// </summary>
        public void SendData(byte[] data)
        {
            if (this.sendDataThread?.IsAlive != true)
            {
                return;
            }
            MemoryStream stream = new MemoryStream();
            Byte[] lengthInfo = BitConverter.GetBytes(data.Length);
            lengthInfo = lengthInfo.Reverse().ToArray();
            stream.Write(lengthInfo, 0, lengthInfo.Length);
            stream.Write(data, 0, data.Length);
            byte[] sendData = stream.ToArray();

            var sendDataItem = new Dictionary<string, object>();
            sendDataItem["data"] = sendData;
            sendDataItem["str"] = CommandUnarchiver.unarchiveCommand(data);
            lock (sendDataListSyncObject)
            {
                sendDataList.Add(sendDataItem);
            }
            // Setting the event after the lock wakes the send thread. Items added while it is
            // already draining are picked up by its inner loop.
            sendDataEvent.Set();

        }

        /// <summary>
        /// Callback for each completed read. A read of 0 bytes means the peer closed, and an
        /// exception from EndReceive closes and raises CloseSocket at once.
        /// </summary>
        private void OnReadSocket(IAsyncResult ar)
        {
            int readCount = 0;
            try
            {
                if (currentSocket != null)
                {
                    readCount = currentSocket.EndReceive(ar);
                }

            }
            catch (Exception e)
            {
                try
                {
                    Close();
                    RaiseCloseSocket();
                }
                catch (Exception)
                {
                }
                return;
            }

            if (readCount > 0)
            {
                receiveBuffer.AddRange(buffer.Take(readCount));

                // Several frames can arrive in one read and one frame can span reads, so frames
                // are cut out in a loop and leftovers wait for the next read. Example: 10 buffered
                // bytes 00 00 00 03, three payload bytes, three more bytes deliver a 3-byte frame
                // and leave 3 bytes, fewer than a prefix. A 0-length frame is delivered as an
                // empty array.
                while (receiveBuffer.Count >= 4)
                {
                    byte[] tmpBuffer;

                    if (currentDataLength == 0)
                    {
                        tmpBuffer = new byte[4];

                        System.Buffer.BlockCopy(receiveBuffer.ToArray(), 0, tmpBuffer, 0, 4);
                        tmpBuffer = tmpBuffer.Reverse().ToArray();
                        currentDataLength = BitConverter.ToInt32(tmpBuffer, 0);
                        receiveBuffer.RemoveRange(0, 4);

                        // A negative or over-10 MB length means framing is lost, so the buffered
                        // bytes are discarded and the connection is closed.
                        if (currentDataLength < 0 || currentDataLength > MAX_DATA_LENGTH)
                        {
                            currentDataLength = 0;
                            receiveBuffer.Clear();
                            try
                            {
                                Close();
                                RaiseCloseSocket();
                            }
                            catch (Exception)
                            {
                            }
                            return;
                        }
                    }

                    if (receiveBuffer.Count < currentDataLength)
                    {
                        break;
                    }

                    byte[] data = new byte[currentDataLength];
                    Buffer.BlockCopy(receiveBuffer.ToArray(), 0, data, 0, currentDataLength);

                    if (ReceiveData != null)
                    {
                        ReceiveData(this, data);
                    }

                    receiveBuffer.RemoveRange(0, currentDataLength);

                    currentDataLength = 0;
                }

                try
                {
                    // The next read starts only after this buffer has been processed, so only one
                    // read is pending and buffer is not overwritten while frames are cut from it.
                    currentSocket?.BeginReceive(buffer, 0, BUFFER_SIZE, SocketFlags.None, new AsyncCallback(OnReadSocket), this);
                }
                catch (Exception e)
                {
                    Close();
                }
            }
            else
            {
                // The peer closed the connection. Close stops the send thread, which then raises
                // CloseSocket.
                Close();
            }
        }

        // The read side, Close and the send thread can each see the connection end; CloseSocket is
        // raised once for it.
        private void RaiseCloseSocket()
        {
            // Interlocked.Exchange lets exactly one caller through, even when several threads end
            // the connection at the same time.
            if (CloseSocket != null && Interlocked.Exchange(ref closeSocketRaised, 1) == 0)
                CloseSocket(this);
        }

        /// <summary>
        /// Send thread body. It waits for the event, then drains sendDataList front to back so
        /// frames go out in queue order. A SocketException or ObjectDisposedException stops the
        /// thread, while other send errors skip only that frame. On exit it closes the socket and
        /// raises CloseSocket.
        /// </summary>
        private void loop()
        {
            while (!this.abortSendDataThread)
            {
                this.sendDataEvent.Wait();
                this.sendDataEvent.Reset();

                if (this.abortSendDataThread)
                    break;

                // Count is read outside the lock because only SendData adds and only this thread
                // removes, so a nonzero count stays nonzero until this thread takes the item.
                while (this.sendDataList.Count > 0 && !this.abortSendDataThread)
                {
                    Dictionary<string, object> sendDataItem = null;
                    lock (sendDataListSyncObject)
                    {
                        sendDataItem = this.sendDataList[0];
                        this.sendDataList.Remove(sendDataItem);
                    }

                    if (sendDataItem != null)
                    {
                        byte[] data = (byte[])sendDataItem["data"];
                        try
                        {
                            currentSocket.Send(data);
                        }
                        catch (SocketException e)
                        {
                            this.abortSendDataThread = true;
                            continue;
                        }
                        catch (ObjectDisposedException e)
                        {
                            this.abortSendDataThread = true;
                            continue;
                        }
                        catch (Exception e)
                        {
                            continue;
                        }
                    }

                }
            }

            Close();
            RaiseCloseSocket();
        }
    }
}
