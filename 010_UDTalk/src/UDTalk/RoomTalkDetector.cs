using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UDTalk_NetworkLibrary;
using System.Timers;
using System.Web;

namespace UDTalk
{
    public class RoomTalkDetector : IDisposable
    {
        /// <summary>
        /// Compared with the "protocol" field of each datagram; datagrams with any other value are
        /// ignored.
        /// </summary>
        public string Protocol = "_roomtalk";

        public delegate void HostsInfoReceivedDelegate(RoomTalkDetector client, Dictionary<string, System.Collections.Generic.SynchronizedCollection<Dictionary<String, Object>>> hostsDictionary);
        public Dictionary<string, System.Collections.Generic.SynchronizedCollection<Dictionary<String,Object>>> GetReceivedHostInfoDictionary() { return _receivedHostInfoDictionary; }
        /// <summary>
        /// Keyed by the sender's IP address string; HostsInfoReceived receives this same instance,
        /// not a copy.
        /// </summary>
        Dictionary<string, System.Collections.Generic.SynchronizedCollection<Dictionary<String,Object>>> _receivedHostInfoDictionary = new Dictionary<string, System.Collections.Generic.SynchronizedCollection<Dictionary<String,Object>>>();
        /// <summary>
        /// Last publishToken seen per sender address. A repeated token with a nonempty host list
        /// counts as already known and is not reported again.
        /// </summary>
        Dictionary<String, Object> _publishTokenDictionary = new Dictionary<string, object>();

        public void Clear()
        {
            _receivedHostInfoDictionary.Clear();
            _publishTokenDictionary.Clear();
        }

        public HostsInfoReceivedDelegate HostsInfoReceived;

        UdpClient _udpClient;

        public bool StopThread = false;

        /// <summary>
        /// Without localEP, the socket binds port 51947 on all IPv4 interfaces and joins the group
        /// on the default interface. With localEP, the group is joined on localEP's address.
        /// Exceptions propagate to the caller.
        /// </summary>
        public void Start(IPEndPoint localEP = null)
        {
            StopThread = false;
            try
            {
                if (localEP == null)
                {
                    _udpClient = new UdpClient(51947, AddressFamily.InterNetwork);
                    _udpClient.MulticastLoopback = true;
                    try { _udpClient.AllowNatTraversal(true); } catch (SocketException) { }   // Windows only
                    _udpClient.DontFragment = true;
                    _udpClient.Ttl = 64;

                    _udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    _udpClient.JoinMulticastGroup(IPAddress.Parse("239.0.0.0"));
                    _udpClient.BeginReceive(new AsyncCallback(OnReadSocket), this);
                }
                else
                {
                    // The caller's IPEndPoint object is changed in place.
                    localEP.Port = 51947;

                    _udpClient = new UdpClient(localEP);
                    _udpClient.MulticastLoopback = true;
                    try { _udpClient.AllowNatTraversal(true); } catch (SocketException) { }   // Windows only
                    _udpClient.DontFragment = true;
                    _udpClient.Ttl = 64;

                    _udpClient.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    _udpClient.JoinMulticastGroup(IPAddress.Parse("239.0.0.0"), localEP.Address);
                    _udpClient.BeginReceive(new AsyncCallback(OnReadSocket), this);
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Clears the collected hosts, then leaves the group and closes the socket. Errors are
        /// swallowed, and after the first call _udpClient is null, so later calls only clear.
        /// </summary>
        public void Stop()
        {
            Clear();
            try
            {
                if (_udpClient != null && _udpClient.Client != null)
                    _udpClient?.DropMulticastGroup(IPAddress.Parse("239.0.0.0"));
                _udpClient?.Close();
                _udpClient?.Dispose();
                _udpClient = null;


            }
            catch (Exception e)
            {

            }

        }
        /// <summary>
        /// Unlike Stop, disposes the socket without leaving the group or clearing the collected
        /// dictionaries.
        /// </summary>
        public void Dispose()
        {
            if (_udpClient != null)
            {
                _udpClient?.Dispose();
                _udpClient = null;
            }
        }

        /// <summary>
        /// Multicast 수신부
        /// </summary>
        /// <param name="ar"></param>
        private void OnReadSocket(IAsyncResult ar)
        {
            // A failed EndReceive leaves buffer empty, so the datagram is skipped but the receive
            // is still re-armed. The loop ends when _udpClient is null after Stop or Dispose, or
            // when re-arming throws.
            try
            {
                IPEndPoint sender = null;

                try
                {
                    byte[] buffer = new byte[0];
                    try
                    {
                        if (_udpClient == null) return;
                        buffer = _udpClient?.EndReceive(ar, ref sender);
                    }
                    catch
                    {
                    }
                    Dictionary<String, Object> command = new Dictionary<string, object>();

                    if (buffer != null && buffer.Length != 0)
                    {
                        try
                        {
                            command = CommandUnarchiver.unarchiveCommand(buffer);
                        }
                        catch
                        {
                        }
                        // A missing key yields an empty string. A present key with a non-string
                        // value throws, and the catch below drops the datagram.
                        string publishToken = command.ContainsKey("publishToken") ? (string)command["publishToken"] : "";

                        string protocolString = command.ContainsKey("protocol") ? (string)command["protocol"] : "";

                        if (protocolString.Equals(Protocol))
                        {
                            // Hosts are keyed by the datagram's source address rather than by
                            // anything in the payload, so every host entry gets that address as
                            // addressString.
                            string ips = sender.Address.ToString();

                            // hosts arrives as a JArray because the JSON record is deserialized
                            // into object values. A missing hosts key throws and drops the
                            // datagram.
                            JArray hosts = (JArray)command["hosts"];
                            System.Collections.Generic.SynchronizedCollection<Dictionary<String,Object>> hostInfoList = new System.Collections.Generic.SynchronizedCollection<Dictionary<String,Object>>();
                            for (int i = 0; i < hosts.Count(); i++)
                            {
                                JObject host = (JObject)hosts[i];
                                Dictionary<String, Object> hostInfo = new Dictionary<string, object>();
                                hostInfo["name"] = (String)host["name"];
                                hostInfo["hostName"] = (String)host["hostName"];
                                // portNo is kept as its text form, whatever JSON type it had.
                                hostInfo["portNo"] = ((Object)host["portNo"]).ToString();
                                hostInfo["addressString"] = ips;
                                hostInfo["password"] = (String)host["password"];
                                hostInfoList.Add(hostInfo);
                            }

                            if (hostInfoList.Any())
                            {
                                // Example: a sender's first datagram with token "a" is stored and
                                // reported, a repeat with "a" is ignored, and one with "b"
                                // replaces the list and is reported again even if the hosts are
                                // unchanged.
                                if (!_publishTokenDictionary.ContainsKey(ips) || !_publishTokenDictionary[ips].Equals(publishToken))
                                {
                                    // New or New PublishToken
                                    _publishTokenDictionary[ips] = publishToken;
                                    _receivedHostInfoDictionary[ips] = hostInfoList;
                                    if (HostsInfoReceived != null)
                                        HostsInfoReceived(this, _receivedHostInfoDictionary);
                                }
                            }
                            else
                            {
                                // An empty host list withdraws a known sender; for an unknown
                                // sender nothing happens.
                                if (_receivedHostInfoDictionary.ContainsKey(ips))
                                {
                                    _publishTokenDictionary.Remove(ips);
                                    _receivedHostInfoDictionary.Remove(ips);
                                    if (HostsInfoReceived != null)
                                        HostsInfoReceived(this, _receivedHostInfoDictionary);
                                }
                            }
                        }
                    }
                }
                catch (ObjectDisposedException e)
                {
                    return;
                }
                catch (Exception e)
                {

                }

                _udpClient?.BeginReceive(new AsyncCallback(OnReadSocket), this);

            }
            catch (ObjectDisposedException e)
            {

            }
            catch (Exception e)
            {

            }

        }
    }
}
