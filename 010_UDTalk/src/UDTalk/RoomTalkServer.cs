/*
 * A TCP relay server for one room that listens on an IPv4 port and accepts clients asynchronously.
 * It wraps each connection in a RoomTalkClient and rebroadcasts each decoded command to every
 * non-private client unless the ReceiveData handler claims it. Commands that carry an
 * utteranceIdentifier are stamped with the first Unix timestamp seen for that identifier, cached
 * in StoreDate, so repeats keep their original time. StartRoomTalkServer must run before any
 * SendData call, and StopRoomTalkServer clears the cache, closes every socket and drops the client
 * list. syncObject serializes list changes against broadcasts, and static helpers pick a local
 * IPv4 address to bind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;


using System.Net.NetworkInformation;

using Newtonsoft.Json;

namespace UDTalk
{
    public class RoomTalkServer
    {
        /*
         * -------------------------------------------------------
         * Constants
         * -------------------------------------------------------
         */
        private const int BUFFER_SIZE = 1024 * 8;
        /*
         * -------------------------------------------------------
         * Variables
         * -------------------------------------------------------
         */


        public string Protocol = "_roomtalk";
        public string Domain = "local.";
        public string Name;
        /// <summary>
        /// Read only when StartRoomTalkServer binds, so a change takes effect on the next start.
        /// </summary>
        public int Port = 9999;
        /// <summary>
        /// Set true only after bind and listen succeed, and set false by StopRoomTalkServer.
        /// </summary>
        public bool isStarted = false;

        /// <summary>
        /// Replaced by an empty list on each start and set to null on stop. Adds and removes happen
        /// under syncObject.
        /// </summary>
        public SynchronizedCollection<RoomTalkClient> RoomTalkClientList;
        /// <summary>
        /// Maps an utteranceIdentifier string to the boxed double timestamp first assigned to it.
        /// Entries stay until StopRoomTalkServer clears the table.
        /// </summary>
        public Hashtable StoreDate = new Hashtable();
        // Socket.
        private Socket listenSocket;

        /// <summary>
        /// Raised on the accept callback thread after the client is in the list and already
        /// receiving.
        /// </summary>
        public delegate void AccepteClientDelegate(RoomTalkClient client);
        public AccepteClientDelegate AcceptClient;

        /// <summary>
        /// Returning true consumes the message and suppresses the relay. A handler that throws is
        /// ignored and the message is still relayed.
        /// </summary>
        public delegate bool ReceiveDataDelegate(RoomTalkClient client,Dictionary<string, object> dictionary);
        public ReceiveDataDelegate ReceiveData;

        /// <summary>
        /// Raised under syncObject before the client is removed, so the handler still finds it in
        /// RoomTalkClientList.
        /// </summary>
        public delegate void ClientHandleClosedDelegate(RoomTalkClient client);
        public ClientHandleClosedDelegate HandleClosed;

        /// <summary>
        /// Held while clients are added or removed and while a broadcast iterates the list, so
        /// membership cannot change mid-send.
        /// </summary>
        private readonly object syncObject = new object();

        /*
         * -------------------------------------------------------
         * Constructor.
         * -------------------------------------------------------
         */
        public RoomTalkServer()
        {
        }



        /// <summary>
        /// A null ipAddress binds all interfaces. The method returns true on success and rethrows
        /// any socket error, leaving isStarted unchanged.
        /// </summary>
        public bool StartRoomTalkServer(IPAddress ipAddress)
        {
            RoomTalkClientList = new SynchronizedCollection<RoomTalkClient>();
            try
            {
                // Server Socket.
                listenSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // ReuseAddress lets a restart bind the same port while old connections from a
                // previous run still linger.
                listenSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

                // Bind server socket.
                if (ipAddress == null)
                {
                    listenSocket.Bind(new IPEndPoint(IPAddress.Any, Port));
                }
                else
                {
                    listenSocket.Bind(new IPEndPoint(ipAddress, Port));
                }

                // Listen.
                listenSocket.Listen(100);

                // Start Accept.
                listenSocket.BeginAccept(new AsyncCallback(AcceptCallback), this);
            }
            catch (Exception e)
            {
                throw e;
            }
            isStarted = true;
            return true;
        }

        /// <summary>
        /// Closing and nulling listenSocket stops the accept loop, since AcceptCallback only
        /// re-arms through a non-null listenSocket.
        /// </summary>
        public void StopRoomTalkServer()
        {
            StoreDate.Clear();
            listenSocket?.Close();
            listenSocket = null;
            isStarted = false;
            try
            {
                if (RoomTalkClientList != null)
                {
                    // Going from the end keeps indices valid if closing a client removes it from
                    // the list through its CloseSocket handler.
                    for (int i = RoomTalkClientList.Count - 1; i >= 0; i--)
                    {
                        RoomTalkClientList[i].Close();
                    }
                    RoomTalkClientList.Clear();
                }
            }
            catch
            {
            }
            RoomTalkClientList = null;
        }
        /*
         * -------------------------------------------------------
         *  Socket send.
         * -------------------------------------------------------
         */
        public void SendData(byte[] data)
        {
            // Sends the bytes unchanged to each non-private client. A failure on one connection is
            // swallowed so the rest still receive the data.
            lock (syncObject)
            {
                foreach (RoomTalkClient client in RoomTalkClientList)
                {
                    try
                    {
                        if (!client.IsPrivate)
                        {
                            client?.SendData(data);
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Mutates the caller's dictionary. With identifier "a", the first send stores now as T and
        /// any later send with "a" gets T again. Without an identifier, no timestamp is added,
        /// unlike on the receive path.
        /// </summary>
        public void SendData(Dictionary<string, object> command)
        {
            try
            {
                Monitor.Enter(syncObject);
                
                if (command.ContainsKey("utteranceIdentifier"))
                {
                    if (!StoreDate.ContainsKey((string)command["utteranceIdentifier"]))
                    {
                        command["timestamp"] = RoomTalkOperator.ConvertToUnixTimestamp(DateTime.Now);
                        lock (StoreDate)
                        {
                            StoreDate[(string)command["utteranceIdentifier"]] = (double)command["timestamp"];
                        }
                    }
                    else
                    {
                        command["timestamp"] = StoreDate[(string)command["utteranceIdentifier"]];
                    }
                }

                // Archived once, so every client receives identical bytes.
                byte[] data = CommandArchiver.archiveCommand(command);
                // Send data to all clients.
                foreach (var client in RoomTalkClientList)
                {
                    try
                    {
                        if (!client.IsPrivate)
                        {
                            try
                            {
                                client?.SendData(data);
                            }
                            catch
                            {
                            }
                            
                        }
                    }
                    catch
                    {

                    }
                }

            }
            finally
            {
                Monitor.Exit(syncObject);
            }
        }

        /*
         * -------------------------------------------------------
         * Socket Callback
         * -------------------------------------------------------
         */

        // Accept.
        private static void AcceptCallback(IAsyncResult ar)
        {
            var server = (RoomTalkServer)ar.AsyncState;
            Socket clientSocket = null;
            try
            {
                // Accept.
                clientSocket = server.listenSocket?.EndAccept(ar);

                // Call Accept callback.
                if (clientSocket != null)
                {
                    // The instance overload configures the socket and registers the client. If it
                    // throws, only this connection is closed.
                    server.AcceptCallback(clientSocket);
                }
            }
            catch (Exception)
            {
                // One client that fails while being set up is dropped; the server keeps
                // accepting the others.
                clientSocket?.Close();
            }
            // Re-armed whether or not this client succeeded, so one bad connection does not stop
            // accepting. After a stop, listenSocket is null and nothing is re-armed.
            try
            {
                // Continue Accept.
                server.listenSocket?.BeginAccept(new AsyncCallback(AcceptCallback), server);
            }
            catch (Exception)
            {

            }
        }

        private void AcceptCallback(Socket clientSocket)
        {
            // Sets 8 KiB socket buffers, 4-second blocking send and receive timeouts, and a TTL of
            // 128.
            clientSocket.SendBufferSize = BUFFER_SIZE;
            clientSocket.ReceiveBufferSize = BUFFER_SIZE;
            clientSocket.ReceiveTimeout = 4000;
            clientSocket.SendTimeout = 4000;
            clientSocket.Ttl = 128;

            var newClient = new RoomTalkClient(clientSocket);
            // Every inbound packet is decoded, timestamped, offered to ReceiveData, and then
            // relayed unless that handler consumed it.
            newClient.ReceiveData += delegate (RoomTalkClient client, byte[] data)
            {
                var dic = CommandUnarchiver.unarchiveCommand(data);

                var receiveJson = JsonConvert.SerializeObject(dic);
                Console.WriteLine("Receive :"+receiveJson);
                bool isForward = true;
                
                try
                {
                    // Identified messages reuse the cached timestamp, and unidentified ones get
                    // the current time. An error here, such as a non-string identifier, is
                    // swallowed and the message continues possibly without a timestamp.
                    if (dic.ContainsKey("utteranceIdentifier"))
                    {
                        if (!StoreDate.ContainsKey((string)dic["utteranceIdentifier"]))
                        {

                            dic["timestamp"] = RoomTalkOperator.ConvertToUnixTimestamp(DateTime.Now);

                            lock (StoreDate)
                            {
                                StoreDate[(string)dic["utteranceIdentifier"]] = (double)dic["timestamp"];
                            }

                        }
                        else
                        {
                            dic["timestamp"] = StoreDate[(string)dic["utteranceIdentifier"]];
                        }
                    }
                    else
                    {
                        dic["timestamp"] = RoomTalkOperator.ConvertToUnixTimestamp(DateTime.Now);
                    }
                }catch(Exception)
                {

                }
                // isForward only turns false when a handler exists and returns true.
                if (ReceiveData != null) {
                    try
                    {
                        if (ReceiveData(client, dic))
                        {
                            isForward = false;
                        }
                    }catch
                    {

                    }
                    
                }
                // Send to clients.
                if (isForward)
                {
                    // Empty dictionaries are never relayed.
                    if (dic.Any())
                    {
                        try
                        {
                            Monitor.Enter(syncObject);
                            var json = JsonConvert.SerializeObject(dic);
                            Console.WriteLine("Receive -> Send:" + json);
                            byte[] ex = CommandArchiver.archiveCommand(dic);
                            // The list includes the sending client, so a non-private sender
                            // receives its own message back.
                            foreach (var c in RoomTalkClientList)
                            {
                                if (dic.ContainsKey("phase"))
                                {
                                    switch (((string)dic["phase"]))
                                    {
                                        default:
                                            break;
                                    }
                                }
                                if (!c.IsPrivate)
                                {
                                    // Unlike SendData, an exception from one client's send leaves
                                    // this loop. The finally block still releases the lock.
                                    c?.SendData(ex);
                                }
                            }
                        }
                        finally
                        {
                            Monitor.Exit(syncObject);
                        }
                    }
                }
            };
            // Runs when a client's socket closes. The null-conditional Remove covers closes that
            // arrive after StopRoomTalkServer has nulled the list.
            newClient.CloseSocket += delegate (RoomTalkClient client) {
                Monitor.Enter(syncObject);
                HandleClosed?.Invoke(client);
                RoomTalkClientList?.Remove(client);
                Monitor.Exit(syncObject);
                
            };
            // The client joins the list before receiving starts, so it is already a relay target
            // when its first message arrives.
            Monitor.Enter(syncObject);
            RoomTalkClientList.Add(newClient);
            Monitor.Exit(syncObject);

            newClient.BeginReceive();
            AcceptClient?.Invoke(newClient);

        }

        /// <summary>
        /// Returns names of up interfaces that have a non-loopback IPv4 address. A name is added
        /// once per such address, so an interface with two IPv4 addresses appears twice.
        /// </summary>
        static public List<string> GetInterfaces()
        {
            var lst_interface = new List<string>();
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (item.OperationalStatus.Equals(OperationalStatus.Up))
                {
                    foreach (var unicast in item.GetIPProperties().UnicastAddresses)
                    {
                        var address = unicast.Address;
                        if (!IPAddress.IsLoopback(address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            lst_interface.Add(item.Name);
                        }
                    }
                }
            }
            return lst_interface;
        }

        /// <summary>
        /// Returns the first non-loopback IPv4 address of the named up interface, matched
        /// case-sensitively, or null. Null passed to StartRoomTalkServer binds all interfaces.
        /// </summary>
        static public IPAddress GetIPAddressWithInterface(string name)
        {
            foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (item.Name.Equals(name))
                {
                    if (item.OperationalStatus.Equals(OperationalStatus.Up))
                    {
                        foreach (var unicast in item.GetIPProperties().UnicastAddresses)
                        {
                            var address = unicast.Address;
                            if (!IPAddress.IsLoopback(address) && address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                            {
                                return address;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
