using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using MBNCSUtil;
using Telsalia.Interface.Conversations;

namespace Telsalia.Protocol
{
    /// <summary>
    /// A profile's connection to a Battle.net chat server: logs on with the profile's Connection
    /// settings, enters chat, joins the home channel, and hands what the server sends to the
    /// profile window's Channel. Packets are 0xFF, id, 16-bit length, data.
    /// </summary>
    public class BattleNetClient : PacketThread
    {
        private const int ServerPort = 6112;

        private string m_UniqueUsername = "";
        private int m_ClientToken;
        private int m_ServerToken;
        private int m_ProxyVersion;
        private readonly Queue<string> m_Queue = new Queue<string>();

        public BattleNetClient(frmProfile main)
            : base(main)
        {
        }

        /// <summary>
        /// The name the server gave at enter chat.
        /// </summary>
        public string UniqueUsername
        {
            get { return m_UniqueUsername; }
        }

        /// <summary>
        /// The profile's product code, such as STAR or WAR3.
        /// </summary>
        public string Client
        {
            get { return m_frmProfile.Profile.GetSetting("Connection", "Product").ToString("STAR").ToUpper(); }
        }

        /// <summary>
        /// The gateway's name, shown after '@'; the server's address when none is set.
        /// </summary>
        public string Namespace
        {
            get { return m_frmProfile.Profile.GetSetting("Connection", "Namespace").ToString(m_frmProfile.Profile.GetSetting("Connection", "Server").ToString("")); }
        }

        public static string GetProductName(string code)
        {
            switch (code)
            {
                case "STAR": return "Starcraft";
                case "SEXP": return "Starcraft: Brood War";
                case "SSHR": return "Starcraft Shareware";
                case "JSTR": return "Starcraft Japanese";
                case "DRTL": return "Diablo";
                case "DSHR": return "Diablo Shareware";
                case "D2DV": return "Diablo II";
                case "D2XP": return "Diablo II: Lord of Destruction";
                case "W2BN": return "Warcraft II Battle.net Edition";
                case "WAR3": return "Warcraft III: Reign of Chaos";
                case "W3XP": return "Warcraft III: The Frozen Throne";
                case "CHAT": return "a chat client";
                default: return "an unknown client (" + code + ")";
            }
        }

        /// <summary>
        /// Queues a chat line or slash command; queued lines are sent in order once in chat. A
        /// line that is not a command is shown as your own.
        /// </summary>
        public void AddQueue(string text)
        {
            lock (m_Queue)
                m_Queue.Enqueue(text);
            SendQueue();
        }

        private void SendQueue()
        {
            while (m_Connected)
            {
                string text;
                lock (m_Queue)
                {
                    if (m_Queue.Count == 0) return;
                    text = m_Queue.Dequeue();
                }
                DataBuffer buffer = new DataBuffer();
                buffer.InsertCString(text);
                Send(BattleNetPacketIDs.SID_CHATCOMMAND, buffer);
                if (!text.StartsWith("/"))
                    m_frmProfile.RichTextBox.AddTextNodes(
                        FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_YourName, m_frmProfile.Channel.PerspectiveParse(m_UniqueUsername)),
                        FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_NormalText, text));
            }
        }

        public override bool Socket_Connect()
        {
            if (!base.Socket_Connect())
                return false;

            string host = m_frmProfile.Profile.GetSetting("Connection", "Server").ToString("");
            int port = ServerPort;
            // Through a proxy, its connect reply (SOCKS4 or SOCKS5) comes before any packet.
            m_ProxyVersion = 0;
            if (m_frmProfile.Profile.GetSetting("AdvConn", "ProxyUse").ToBoolean(false))
            {
                m_ProxyVersion = m_frmProfile.Profile.GetSetting("AdvConn", "ProxyProtocol").ToInteger(0) == 1 ? 4 : 5;
                host = m_frmProfile.Profile.GetSetting("AdvConn", "ProxyServer").ToString("");
                port = m_frmProfile.Profile.GetSetting("AdvConn", "ProxyPort").ToInteger(1080);
            }

            m_Disconnecting = false;
            m_frmProfile.Channel.Connecting();
            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "Connecting to " + host + ":" + port + ".."));
            try
            {
                m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                m_Socket.BeginConnect(host, port, new AsyncCallback(Socket_ConnectCallback), m_Socket);
            }
            catch (Exception e)
            {
                ConnectFailed(e.Message);
            }
            return true;
        }

        /// <summary>
        /// Runs on a pool thread; what follows the connect runs on the window's thread, as all
        /// that the connection does with the window does.
        /// </summary>
        private void Socket_ConnectCallback(IAsyncResult result)
        {
            Socket socket = (Socket)result.AsyncState;
            string failure = null;
            try
            {
                socket.EndConnect(result);
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            try
            {
                m_frmProfile.BeginInvoke(new MethodInvoker(delegate()
                {
                    if (socket != m_Socket || m_Disconnecting)
                        return;
                    if (failure != null)
                    {
                        ConnectFailed(failure);
                        return;
                    }
                    m_SocketConnected = true;
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "Connected."));
                    m_SocketReader = new Thread(new ThreadStart(Socket_Read));
                    m_SocketReader.IsBackground = true;
                    m_SocketReader.Start();
                    Socket_Connected();
                }));
            }
            catch (Exception)
            {
                // The window went away.
            }
        }

        private void ConnectFailed(string reason)
        {
            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "Failed to connect: " + reason));
            m_frmProfile.Channel.Disconnect();
        }

        public override bool Socket_Disconnect()
        {
            if (base.Socket_Disconnect())
            {
                // Not connected yet: a connect still under way is given up.
                if (m_Socket != null && !m_SocketConnected)
                {
                    m_Socket.Close();
                    m_Socket = null;
                    m_frmProfile.Channel.Disconnect();
                }
                return true;
            }

            // The socket was connected: the base has shut it; close it, clear the views, and let
            // the base run a queued reconnect.
            m_SocketConnected = false;
            m_Socket.Close();
            m_Socket = null;
            lock (m_Queue)
                m_Queue.Clear();
            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "Disconnected."));
            m_frmProfile.Channel.Disconnect();
            m_frmProfile.Friends.Disconnect();
            return base.Socket_Disconnect();
        }

        /// <summary>
        /// Starts the logon; through a proxy, once its connect reply is read, and the reader then
        /// reads packets.
        /// </summary>
        internal override void Socket_ConnectedComplete()
        {
            m_ProxyVersion = 0;
            SendByte((byte)BattleNetProtocolBytes.Game);

            m_ClientToken = Environment.TickCount;
            DataBuffer buffer = new DataBuffer();
            buffer.InsertInt32(0);                  // Protocol
            buffer.InsertDwordString("IX86");       // Platform
            buffer.InsertDwordString(Client);       // Product
            buffer.InsertInt32(0);                  // Version byte
            buffer.InsertInt32(0);                  // Language
            buffer.InsertInt32(0);                  // Local IP
            buffer.InsertInt32(0);                  // Time zone bias
            buffer.InsertInt32(0);                  // Locale
            buffer.InsertInt32(0);                  // Language
            buffer.InsertCString("USA");            // Country abbreviation
            buffer.InsertCString("United States");  // Country
            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "Logging on as " + Client + ".."));
            Send(BattleNetPacketIDs.SID_AUTH_INFO, buffer);
        }

        private void Send(BattleNetPacketIDs id, DataBuffer data)
        {
            byte[] body = data.GetData();
            DataBuffer packet = new DataBuffer();
            packet.InsertByte(0xFF);
            packet.InsertByte((byte)id);
            packet.InsertInt16((short)(body.Length + 4));
            packet.InsertByteArray(body);
            SendPacket(packet.GetData());
        }

        internal override void SendPacket(byte[] packet)
        {
            if (!m_SocketConnected || m_Disconnecting)
                return;
            try
            {
                lock (m_Socket)
                    m_Socket.Send(packet);
                if (Program.MainForm.ShowPackets)
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(Color.DodgerBlue, "SENT PACKET:" + Environment.NewLine + DataFormatter.Format(packet)));
            }
            catch (Exception e)
            {
                m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "Could not send: " + e.Message));
            }
        }

        internal override void SendByte(byte byteValue)
        {
            SendPacket(new byte[] { byteValue });
        }

        /// <summary>
        /// The reader thread: reads a proxy's reply first, then packets until the socket closes;
        /// each packet is parsed on the window's thread.
        /// </summary>
        private void Socket_Read()
        {
            Socket socket = m_Socket;
            try
            {
                byte[] header = new byte[4];
                while (true)
                {
                    if (m_ProxyVersion != 0 && !ReadProxyReply())
                        break;
                    if (!Receive(header, 0, 4))
                        break;
                    if (header[0] != 0xFF)
                    {
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "The server sent something that is not a Battle.net packet."));
                        break;
                    }
                    byte[] packet = new byte[BitConverter.ToUInt16(header, 2)];
                    Array.Copy(header, packet, 4);
                    if (packet.Length < 4 || !Receive(packet, 4, packet.Length - 4))
                        break;
                    m_frmProfile.Invoke(new MethodInvoker(delegate()
                    {
                        // A packet that waited while the connection closed is dropped.
                        if (!m_SocketConnected)
                            return;
                        if (Program.MainForm.ShowPackets)
                            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(Color.DodgerBlue, "RECEIVED PACKET:" + Environment.NewLine + DataFormatter.Format(packet)));
                        try
                        {
                            ParsePacket(new DataReader(packet));
                        }
                        catch (Exception e)
                        {
                            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "Error handling packet 0x" + packet[1].ToString("X2") + ": " + e.Message));
                        }
                    }));
                }
            }
            catch (Exception)
            {
                // The socket was closed or the window went away.
            }
            if (m_Disconnecting)
                return;
            try
            {
                // Not when a newer connection has taken this one's place by then.
                m_frmProfile.BeginInvoke(new MethodInvoker(delegate() { if (socket == m_Socket) Socket_Disconnect(); }));
            }
            catch (Exception)
            {
            }
        }

        private bool Receive(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int read = m_Socket.Receive(buffer, offset, count, SocketFlags.None);
                if (read == 0)
                    return false;
                offset += read;
                count -= read;
            }
            return true;
        }

        /// <summary>
        /// SOCKS5: Proxy() reads the method reply and then the connect reply as they come, and
        /// starts the logon or disconnects. SOCKS4: the connect reply is read here, and the logon
        /// starts once the proxy reports the connection made.
        /// </summary>
        private bool ReadProxyReply()
        {
            while (m_ProxyVersion == 5)
            {
                if (!m_Socket.Poll(100000, SelectMode.SelectRead))
                    continue;
                if (m_Socket.Available == 0)
                    return false;
                m_frmProfile.Invoke(new MethodInvoker(Proxy));
            }
            if (m_ProxyVersion == 0)
                return true;
            byte[] reply = new byte[8];
            if (!Receive(reply, 0, 8))
                return false;
            if (reply[1] != 0x5A)
                return ProxyFailed("[PROXY] [SOCKS4] Proxy connection failed! The proxy refused the connection (0x" + reply[1].ToString("X") + ").");
            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "[PROXY] [SOCKS4] Connected through the proxy."));
            m_frmProfile.Invoke(new MethodInvoker(Socket_ConnectedComplete));
            return true;
        }

        private bool ProxyFailed(string reason)
        {
            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, reason));
            m_frmProfile.Invoke(new MethodInvoker(delegate() { Socket_Disconnect(); }));
            return false;
        }

        protected override void ParsePacket(DataReader packet)
        {
            packet.ReadByte();
            BattleNetPacketIDs id = (BattleNetPacketIDs)packet.ReadByte();
            packet.ReadInt16();
            DataBuffer buffer;

            switch (id)
            {
                case BattleNetPacketIDs.SID_PING:
                    buffer = new DataBuffer();
                    buffer.InsertInt32(packet.ReadInt32());
                    Send(BattleNetPacketIDs.SID_PING, buffer);
                    break;

                case BattleNetPacketIDs.SID_AUTH_INFO:
                    {
                        packet.ReadInt32();                     // Logon type
                        m_ServerToken = packet.ReadInt32();
                        packet.ReadInt32();                     // UDP value
                        packet.ReadByteArray(8);                // Archive time
                        string archive = packet.ReadCString();
                        string formula = packet.ReadCString();
                        CdKey key = new CdKey(m_frmProfile.Profile.GetSetting("Connection", "CDKey").ToString(""));

                        buffer = new DataBuffer();
                        buffer.InsertInt32(m_ClientToken);
                        buffer.InsertInt32(0);                  // Executable version
                        buffer.InsertInt32(CheckRevision.DoCheckRevision(formula, archive));
                        buffer.InsertInt32(1);                  // Number of keys
                        buffer.InsertInt32(0);                  // Spawn
                        buffer.InsertInt32(key.Product);
                        buffer.InsertInt32(key.Product);
                        buffer.InsertInt32(key.Value1);
                        buffer.InsertInt32(0);
                        buffer.InsertByteArray(key.GetHash(m_ClientToken, m_ServerToken));
                        buffer.InsertCString(Client + ".exe");
                        buffer.InsertCString(m_frmProfile.Profile.GetSetting("Connection", "Username").ToString(""));
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "Checking the game version and CD key.."));
                        Send(BattleNetPacketIDs.SID_AUTH_CHECK, buffer);
                    }
                    break;

                case BattleNetPacketIDs.SID_AUTH_CHECK:
                    {
                        int result = packet.ReadInt32();
                        string info = packet.ReadCString();
                        if (result != 0)
                        {
                            LogonFailed("The server refused the game version or CD key (0x" + result.ToString("X") + ")" + (info == "" ? "." : ": " + info));
                            break;
                        }
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "Game version and CD key accepted."));
                        string username = m_frmProfile.Profile.GetSetting("Connection", "Username").ToString("");
                        buffer = new DataBuffer();
                        buffer.InsertInt32(m_ClientToken);
                        buffer.InsertInt32(m_ServerToken);
                        buffer.InsertByteArray(OldAuth.DoubleHashPassword(m_frmProfile.Profile.GetSetting("Connection", "Password").ToString(""), m_ClientToken, m_ServerToken));
                        buffer.InsertCString(username);
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Try, "Logging on to the account " + username + ".."));
                        Send(BattleNetPacketIDs.SID_LOGONRESPONSE2, buffer);
                    }
                    break;

                case BattleNetPacketIDs.SID_LOGONRESPONSE2:
                    {
                        int result = packet.ReadInt32();
                        if (result != 0)
                        {
                            LogonFailed(result == 1 ? "The account does not exist." : result == 2 ? "The password is wrong." : "The account is closed.");
                            break;
                        }
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "Logged on."));
                        m_frmProfile.Channel.OutsideChat();
                        buffer = new DataBuffer();
                        buffer.InsertCString(m_frmProfile.Profile.GetSetting("Connection", "Username").ToString(""));
                        buffer.InsertCString("");
                        Send(BattleNetPacketIDs.SID_ENTERCHAT, buffer);
                    }
                    break;

                case BattleNetPacketIDs.SID_ENTERCHAT:
                    {
                        m_UniqueUsername = packet.ReadCString();
                        string statstring = packet.ReadCString();
                        m_Connected = true;
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Success, "Entered chat as " + m_UniqueUsername + "."));
                        m_frmProfile.Channel.OnEnterChat(m_UniqueUsername, statstring);
                        Send(BattleNetPacketIDs.SID_FRIENDSLIST, new DataBuffer());
                        buffer = new DataBuffer();
                        buffer.InsertInt32(2);                  // Forced join
                        buffer.InsertCString(m_frmProfile.Profile.GetSetting("Connection", "HomeChannel").ToString(Client));
                        Send(BattleNetPacketIDs.SID_JOINCHANNEL, buffer);
                        SendQueue();
                    }
                    break;

                case BattleNetPacketIDs.SID_CHATEVENT:
                    ParseChatEvent(packet);
                    break;

                case BattleNetPacketIDs.SID_FRIENDSLIST:
                    for (int count = packet.ReadByte(); count > 0; count--)
                        m_frmProfile.Friends.RecievedFriend(packet.ReadCString(), packet.ReadByte(), packet.ReadByte(), packet.ReadDwordString(), packet.ReadCString());
                    m_frmProfile.Friends.RecievedFriendList();
                    break;

                case BattleNetPacketIDs.SID_FRIENDSUPDATE:
                    m_frmProfile.Friends.UpdateFriend(packet.ReadByte(), packet.ReadByte(), packet.ReadByte(), packet.ReadDwordString(), packet.ReadCString());
                    break;

                case BattleNetPacketIDs.SID_FRIENDSADD:
                    m_frmProfile.Friends.AddFriend(packet.ReadCString(), packet.ReadByte(), packet.ReadByte(), packet.ReadDwordString(), packet.ReadCString());
                    break;

                case BattleNetPacketIDs.SID_FRIENDSREMOVE:
                    m_frmProfile.Friends.RemoveFriend(packet.ReadByte());
                    break;

                case BattleNetPacketIDs.SID_FRIENDSPOSITION:
                    m_frmProfile.Friends.MoveFriend(packet.ReadByte(), packet.ReadByte());
                    break;

                case BattleNetPacketIDs.SID_MESSAGEBOX:
                    {
                        packet.ReadInt32();                     // Style
                        string text = packet.ReadCString();
                        string caption = packet.ReadCString();
                        m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Information_Info, caption + ": " + text));
                    }
                    break;

                case BattleNetPacketIDs.SID_FLOODDETECTED:
                    m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, "The server reports that you flooded it."));
                    break;
            }
        }

        private void ParseChatEvent(DataReader packet)
        {
            BattleNetEventIDs id = (BattleNetEventIDs)packet.ReadInt32();
            int flags = packet.ReadInt32();
            int ping = packet.ReadInt32();
            packet.ReadInt32();                             // IP
            packet.ReadInt32();                             // Account number
            packet.ReadInt32();                             // Registration authority
            string username = packet.ReadCString();
            string text = packet.ReadCString();
            Interface.Users.Channel channel = m_frmProfile.Channel;

            switch (id)
            {
                case BattleNetEventIDs.EID_SHOWUSER: channel.OnShowUser(username, text, flags, ping); break;
                case BattleNetEventIDs.EID_JOIN: channel.OnJoin(username, text, flags, ping); break;
                case BattleNetEventIDs.EID_LEAVE: channel.OnLeave(username); break;
                case BattleNetEventIDs.EID_WHISPER: channel.OnWhisper(username, text); break;
                case BattleNetEventIDs.EID_TALK: channel.OnTalk(username, text); break;
                case BattleNetEventIDs.EID_BROADCAST:
                    if (username == "") channel.OnBroadcast(text);
                    else channel.OnBroadcast(username, text);
                    break;
                case BattleNetEventIDs.EID_CHANNEL: channel.OnChannel(text, (byte)flags); break;
                case BattleNetEventIDs.EID_USERFLAGS: channel.OnUserFlags(username, text, flags, ping); break;
                case BattleNetEventIDs.EID_WHISPERSENT: channel.OnWhisperSent(username, text); break;
                case BattleNetEventIDs.EID_CHANNELFULL: channel.OnError("The channel " + text + " is full."); break;
                case BattleNetEventIDs.EID_CHANNELDOESNOTEXIST: channel.OnError("The channel " + text + " does not exist."); break;
                case BattleNetEventIDs.EID_CHANNELRESTRICTED: channel.OnError("The channel " + text + " is restricted."); break;
                case BattleNetEventIDs.EID_INFO: channel.OnInfo(text); break;
                case BattleNetEventIDs.EID_ERROR: channel.OnError(text); break;
                case BattleNetEventIDs.EID_EMOTE: channel.OnEmote(username, text); break;
            }
        }

        private void LogonFailed(string reason)
        {
            m_frmProfile.RichTextBox.AddTextNodes(new TextNode(FCSObjects.Chatroom_Bot_Fail, reason));
            m_frmProfile.BeginInvoke(new MethodInvoker(delegate() { Socket_Disconnect(); }));
        }
    }
}
