using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Threading;
using System.Drawing;
using System.Net;
using MBNCSUtil;
using Telsalia.Interface;
using Telsalia.Interface.Conversations;

namespace Telsalia.Protocol
{
    /// <summary>
    /// Base for a socket connection that can first pass through a SOCKS4 or SOCKS5 proxy; derived
    /// classes supply sending and parsing.
    /// </summary>
    public abstract class PacketThread
    {
        // PacketThread's required internal variables
        internal frmProfile m_frmProfile = null;
        internal Socket m_Socket = null;
        internal System.Threading.Timer m_SocketStateMonitorTimer = null;
        internal Thread m_SocketReader = null;
        /// <summary>
        /// Counts the reconnects tried after the proxy forcibly closes the connection; reset to
        /// zero once the limit is reached.
        /// </summary>
        internal int m_ReconnectAttempts; // Reconnect attempts for invalid proxy and disconnected proxy
        internal bool m_ReconnectInQueue;
        internal bool m_SocketConnected;
        internal bool m_Connected;
        internal bool m_Disconnecting;
        internal bool m_ProxyMethodAccepted;
        /// <summary>
        /// Essential method that must be overridden for PacketThread to parse packets
        /// <example>
        /// <code>
        /// class MyPacketThread : PacketThread
        /// {
        ///     private void ParsePacket(DataReader packet)
        ///     {
        ///     }
        /// }
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="packet"></param>
        protected abstract void ParsePacket(DataReader packet);
        
        /// <summary>
        /// Essential method that must be overridden for PacketThread to know what to send when connected
        /// </summary>
        internal abstract void Socket_ConnectedComplete();

        /// <summary>
        /// Essential method that must be overridden for PacketThread to send correct data for initialization
        /// </summary>
        /// <param name="packet"></param>
        internal abstract void SendPacket(byte[] packet);

        internal abstract void SendByte(byte byteValue);

        // PacketThread's constructor
        public PacketThread(frmProfile main)
        {
            // Establish the Main form to build off of
            m_frmProfile = main;
        }

        /// <summary>
        /// Internal method for PacketThread to know what to do when connected
        /// </summary>
        internal void Socket_Connected()
        {
            // Check to see if a proxy is in use and send proxy headers if so
            if (m_frmProfile.Profile.GetSetting("AdvConn", "ProxyUse").ToBoolean(false))
            {
                // A missing or unparsable setting becomes 0, which picks SOCKS5.
                int proxyVersion = m_frmProfile.Profile.GetSetting("AdvConn", "ProxyProtocol").ToInteger(0);
                switch (proxyVersion)
                {
                    // SOCKS 5
                    case 0:
                        {
                            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[PROXY] [SOCKS5] Sending method and request.."));
                            // SOCKS5 returns right away without calling Socket_ConnectedComplete;
                            // Proxy() calls it once the proxy reports success.
                            m_ProxyMethodAccepted = false;
                            SendSOCKS5Header();
                        } return;

                    // SOCKS 4
                    case 1:
                        {
                            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[PROXY] [SOCKS4] Sending method and request.."));
                            // SOCKS4 returns as well; the derived class reads the proxy's reply
                            // and calls Socket_ConnectedComplete once the proxy grants the
                            // connection.
                            SendSOCKS4Header();
                        } return;

                    // Fail
                    default:
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] Unknown or unimplemented proxy protocol."));
                        Socket_Disconnect();
                        return;
                }
            }

            // Reached directly when no proxy is used.
            Socket_ConnectedComplete();
        }

        /// <summary>
        /// Generates a SOCKS4 header and sends it
        /// </summary>
        private void SendSOCKS4Header()
        {
            DataBuffer buffer = new DataBuffer();
            buffer.InsertByte(0x04); // Version 4
            buffer.InsertByte(0x01); // Connect
            // 0x17E0 is 6112, the same port used by the lookup below, sent high byte first as
            // SOCKS expects.
            buffer.InsertByte(0x17); // Battle.net port (high bits)
            buffer.InsertByte(0xE0); // Battle.net port (low  bits)

            // Determine requested IP of server, or grab it from the name provided
            string serverName = m_frmProfile.Profile.GetSetting("Connection", "Server").ToString("");
            IPAddress serverIP;
            if (!IPAddress.TryParse(serverName, out serverIP))
            {
                try
                {
                    // A host name is resolved to its first IPv4 address.
                    serverIP = Array.Find(Dns.GetHostAddresses(serverName), a => a.AddressFamily == AddressFamily.InterNetwork) ?? throw new SocketException((int)SocketError.HostNotFound);
                }
                catch (SocketException)
                {
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS4] Proxy connection failed! Unable to resolve \"" + serverName + "\" to an IP address."));
                    // On failure nothing is sent and the connection is given up.
                    Socket_Disconnect();
                    return;
                }
            }
            // SOCKS4 needs exactly four address bytes, so this expects an IPv4 address.
            buffer.InsertByteArray(serverIP.GetAddressBytes());

            // An empty C string adds only its terminating zero, which serves as the empty user ID
            // field.
            buffer.InsertCString(""); // Null-terminated string required

            // Send created header
            SendProxyPacket(buffer.GetData());
        }

        /// <summary>
        /// Generates a SOCKS5 header and sends it
        /// </summary>
        private void SendSOCKS5Header()
        {
            DataBuffer buffer = new DataBuffer();
            buffer.InsertByte(0x05); // Version 5
            // The greeting offers one method, 0x00, meaning no authentication.
            buffer.InsertByte(0x01); // 1 supported authentication system
            buffer.InsertByte(0x00); // Send plain request for authentication

            // Send the beginning header for SOCKS5
            SendProxyPacket(buffer.GetData());

            // Make a new buffer for the connection header
            buffer = new DataBuffer();
            buffer.InsertByte(0x05); // Version 5
            buffer.InsertByte(0x01); // Connect
            buffer.InsertByte(0x00); // Reserved
            // Address type 1 means IPv4, so the four address bytes of serverIP must follow.
            buffer.InsertByte(0x01); // Request made is alone an IP
            string serverName = m_frmProfile.Profile.GetSetting("Connection", "Server").ToString("");
            IPAddress serverIP;
            if (!IPAddress.TryParse(serverName, out serverIP))
            {
                try
                {
                    serverIP = Array.Find(Dns.GetHostAddresses(serverName), a => a.AddressFamily == AddressFamily.InterNetwork) ?? throw new SocketException((int)SocketError.HostNotFound);
                }
                catch (SocketException)
                {
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Proxy connection failed! Unable to resolve \"" + serverName + "\" to an IP address."));
                    Socket_Disconnect();
                    return;
                }
            }
            buffer.InsertByteArray(serverIP.GetAddressBytes()); // Send IP
            // The port comes after the address in SOCKS5, the reverse of the SOCKS4 layout above.
            buffer.InsertByte(0x17); // Battle.net port (high bits)
            buffer.InsertByte(0xE0); // Battle.net port (low bits)

            // Send the header
            SendProxyPacket(buffer.GetData());
        }

        /// <summary>
        /// Sends a packet through the proxy, ensuring handling of it is done properly.
        /// </summary>
        /// <param name="data"></param>
        private void SendProxyPacket(byte[] data)
        {
            // Make sure the socket is ready to send packets
            if (m_Disconnecting || !m_SocketConnected) return;

            // Send the packet
            try
            {
                m_Socket.Send(data);

                // Only write to the richTextBox if show packets is on
                if (Program.MainForm.ShowPackets)
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(Color.DodgerBlue, "[PROXY] SENT PACKET:" + Environment.NewLine + DataFormatter.Format(data)));
            }
            catch (Exception e)
            {
                // Reconnect is chosen when the remote end reset the connection; any other failure
                // falls through to the plain log below.
                if (e is SocketException && ((SocketException)e).SocketErrorCode == SocketError.ConnectionReset)
                {
                    // After two reconnect attempts from this path the counter resets to zero and
                    // the bot disconnects instead of trying again.
                    if (m_ReconnectAttempts > 1)
                    {
                        m_ReconnectAttempts = 0;
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] You are IPBanned, or you have lost your internet connection.  Please try connecting later."));
                        Socket_Disconnect();
                        return;
                    }

                    // The attempt number is incremented before it is shown, so the first retry
                    // shows (1).
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "[PROXY] You have been IPBanned or your connection has been interrupted, reconnecting.. (" + (++m_ReconnectAttempts).ToString() + ")"));
                    // Socket_Connect only queues a reconnect and disconnects when
                    // m_SocketConnected is set; otherwise it returns true and does nothing else.
                    Socket_Connect();
                }
                else
                {
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] Caught exception in SendProxyPacket(): " + Environment.NewLine + e.ToString()));
                }
            }
        }

        public virtual bool Socket_Disconnect()
        {
            // The flag stays set when this returns false early, so a later SendProxyPacket call is
            // still skipped.
            m_Disconnecting = true;
            m_Connected = false;
            if (m_Socket!=null)
            {
                try
                {
                    if (m_Socket.Connected)
                        m_Socket.Disconnect(false);
                }
                catch (SocketException)
                {
                    // ignore
                }
                // Returns false without clearing m_Disconnecting while m_SocketConnected is still
                // true; the queued reconnect below then runs only on a later call made after that
                // flag is cleared.
                if (m_SocketConnected)
                    return false;
            }

            // The flag is cleared before Socket_Connect so that a nested disconnect does not
            // reconnect again.
            if (m_ReconnectInQueue)
            {
                m_ReconnectInQueue = false;
                Socket_Connect();
            }
            
            m_Disconnecting = false;
            
            return true;
        }
        public virtual bool Socket_Connect()
        {
            // When already connected, this queues the reconnect and disconnects first;
            // Socket_Disconnect then calls back into Socket_Connect.
            if (m_SocketConnected)
            {
                m_ReconnectInQueue = true;
                Socket_Disconnect();
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Method that hands proxying of the socket connection when using a proxy
        /// </summary>
        protected void Proxy()
        {
            // The method reply (version, method) comes first and then the connect reply (version,
            // status, reserved, address type 1, the IPv4 address and the port), ten bytes.
            byte[] response = new byte[m_ProxyMethodAccepted ? 10 : 2];
            // Fewer than two bytes waiting means nothing is consumed and this method returns; the
            // reply stays queued for a later call.
            if (m_Socket.Available >= 2)
            {
                // Check if the SOCKS protocol ver. is 5, once the whole reply waits; what follows
                // it stays queued.
                if (m_Socket.Available >= response.Length)
                {
                    // Peeking leaves the version byte in the buffer, so the Receive below still
                    // gets the whole reply in order.
                    m_Socket.Receive(response, 0, 1, SocketFlags.Peek);
                    if (response[0] == 5)
                    {
                        m_Socket.Receive(response, 0, response.Length, SocketFlags.None);

                        // Only write to the richTextBox if show packets is on
                        if (Program.MainForm.ShowPackets)
                            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(Color.DodgerBlue, "[PROXY] RECIEVED PACKET:" + Environment.NewLine + DataFormatter.Format(response)));

                        DataReader packet = new DataReader(response);
                        packet.ReadByte(); // Trash Version

                        // In the method reply the second byte is the method, and 0x00 (no
                        // authentication, the one offered) lets the connect reply be read next.
                        // In the connect reply it is a status: 0x00 finishes the connection
                        // through Socket_ConnectedComplete, and every other value logs and
                        // disconnects.
                        byte status = packet.ReadByte();
                        if (!m_ProxyMethodAccepted && status == 0x00)
                        {
                            m_ProxyMethodAccepted = true;
                            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[PROXY] [SOCKS5] Valid method established."));
                            Proxy();
                            return;
                        }
                        switch (status)
                        {
                            case 0x00:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[PROXY] [SOCKS5] Proxy reports connection success."));
                                Socket_ConnectedComplete();
                                break;

                            case 0x01:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! General server failure."));
                                Socket_Disconnect();
                                break;

                            case 0x02:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Proxy connection failed! Connection not allowed by ruleset."));
                                Socket_Disconnect();
                                break;

                            case 0x03:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! Network unreachable."));
                                Socket_Disconnect();
                                break;

                            case 0x04:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! Host unreachable."));
                                Socket_Disconnect();
                                break;

                            case 0x05:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! Connection refused."));
                                Socket_Disconnect();
                                break;

                            case 0x06:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! TTL expired."));
                                Socket_Disconnect();
                                break;

                            case 0x07:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! Command not supported."));
                                Socket_Disconnect();
                                break;

                            case 0x08:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! Address type not support."));
                                Socket_Disconnect();
                                break;

                            default:
                                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "[PROXY] [SOCKS5] Prozy connection failed! Unknown failure (" + status.ToString("X") + ")."));
                                Socket_Disconnect();
                                break;
                        }
                    }
                }
            }
        }
   }
}
