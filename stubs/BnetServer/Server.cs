// A plain stand-in for a Battle.net chat server, for trying Telsalia on this machine. It is not
// the game's server: it accepts every logon without checking the version, CD key or password,
// gives each login a unique name, keeps channels, relays talk, emotes and whispers, keeps each
// account's friends list in memory, and answers SID_PING. It listens on loopback port 6112 (or
// the port given as the first argument).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MBNCSUtil;

namespace BnetServer
{
    public class Server
    {
        private const byte SID_ENTERCHAT = 0x0A, SID_JOINCHANNEL = 0x0C, SID_CHATCOMMAND = 0x0E, SID_CHATEVENT = 0x0F,
            SID_PING = 0x25, SID_LOGONRESPONSE2 = 0x3A, SID_AUTH_INFO = 0x50, SID_AUTH_CHECK = 0x51,
            SID_FRIENDSLIST = 0x65, SID_FRIENDSUPDATE = 0x66, SID_FRIENDSADD = 0x67, SID_FRIENDSREMOVE = 0x68, SID_FRIENDSPOSITION = 0x69;
        private const int EID_SHOWUSER = 1, EID_JOIN = 2, EID_LEAVE = 3, EID_WHISPER = 4, EID_TALK = 5, EID_CHANNEL = 7,
            EID_USERFLAGS = 9, EID_WHISPERSENT = 10, EID_INFO = 18, EID_ERROR = 19, EID_EMOTE = 23;

        private readonly object m_Lock = new object();
        private readonly List<Client> m_Clients = new List<Client>();
        private readonly Dictionary<string, List<string>> m_Friends = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private TcpListener m_Listener;

        public static void Main(string[] args)
        {
            Server server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 6112);
            Console.WriteLine("Stand-in Battle.net server listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

        public void Start(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Thread accept = new Thread(delegate()
            {
                try
                {
                    while (true)
                    {
                        Client client = new Client(m_Listener.AcceptTcpClient().Client);
                        Thread reader = new Thread(delegate() { Serve(client); });
                        reader.IsBackground = true;
                        reader.Start();
                    }
                }
                catch (SocketException) { }
            });
            accept.IsBackground = true;
            accept.Start();
        }

        public void Stop()
        {
            m_Listener.Stop();
            lock (m_Lock)
                foreach (Client c in m_Clients.ToArray())
                    c.Socket.Close();
        }

        private class Client
        {
            public Socket Socket;
            public string Account = "", Name = "", Product = "", Channel;
            public int Flags, Ping, PingCookie, PingSent;
            public Client(Socket socket) { Socket = socket; }
        }

        private void Serve(Client client)
        {
            try
            {
                byte[] header = new byte[4];
                if (!Receive(client.Socket, header, 1))
                    return;
                while (Receive(client.Socket, header, 4) && header[0] == 0xFF)
                {
                    byte[] body = new byte[BitConverter.ToUInt16(header, 2) - 4];
                    if (!Receive(client.Socket, body, body.Length))
                        break;
                    lock (m_Lock)
                        Handle(client, header[1], new DataReader(body));
                }
            }
            catch (Exception) { }
            lock (m_Lock)
            {
                if (m_Clients.Remove(client))
                {
                    Leave(client);
                    Console.WriteLine(client.Name + " logged off.");
                    NotifyFriendsOf(client);
                }
            }
            client.Socket.Close();
        }

        private static bool Receive(Socket socket, byte[] buffer, int count)
        {
            for (int offset = 0; offset < count; )
            {
                int read = socket.Receive(buffer, offset, count - offset, SocketFlags.None);
                if (read == 0) return false;
                offset += read;
            }
            return true;
        }

        private void Handle(Client client, byte id, DataReader data)
        {
            DataBuffer reply = new DataBuffer();
            switch (id)
            {
                case SID_AUTH_INFO:
                    data.ReadInt32(); data.ReadInt32();
                    client.Product = data.ReadDwordString();
                    client.PingCookie = Environment.TickCount;
                    client.PingSent = Environment.TickCount;
                    reply.InsertInt32(client.PingCookie);
                    Send(client, SID_PING, reply);
                    reply = new DataBuffer();
                    reply.InsertInt32(0);
                    reply.InsertInt32(new Random().Next());
                    reply.InsertInt32(0);
                    reply.InsertByteArray(new byte[8]);
                    reply.InsertCString("ver-IX86-1.mpq");
                    reply.InsertCString("A=1 B=2 C=3 4 A=A+S B=B-C C=C^A A=A^B");
                    Send(client, SID_AUTH_INFO, reply);
                    break;

                case SID_AUTH_CHECK:
                    data.ReadByteArray(20);
                    data.ReadInt32(); data.ReadInt32();
                    int publicValue = data.ReadInt32();
                    Console.WriteLine("Logon with product " + client.Product + ", CD key public value " + publicValue + ".");
                    reply.InsertInt32(0);
                    reply.InsertCString("");
                    Send(client, SID_AUTH_CHECK, reply);
                    break;

                case SID_LOGONRESPONSE2:
                    data.ReadByteArray(28);
                    client.Account = data.ReadCString();
                    reply.InsertInt32(0);
                    Send(client, SID_LOGONRESPONSE2, reply);
                    break;

                case SID_PING:
                    if (data.ReadInt32() == client.PingCookie)
                        client.Ping = Environment.TickCount - client.PingSent;
                    break;

                case SID_ENTERCHAT:
                    client.Name = client.Account;
                    for (int i = 2; m_Clients.Exists(c => c.Name.Equals(client.Name, StringComparison.OrdinalIgnoreCase)); i++)
                        client.Name = client.Account + "#" + i;
                    m_Clients.Add(client);
                    reply.InsertCString(NameFor(client, client));
                    reply.InsertCString(StatString(client));
                    reply.InsertCString(client.Account);
                    Send(client, SID_ENTERCHAT, reply);
                    Console.WriteLine(client.Name + " entered chat using " + client.Product + ".");
                    NotifyFriendsOf(client);
                    break;

                case SID_JOINCHANNEL:
                    // The join flags are read and ignored here; the real server acts on them, for
                    // a first join or a forced join.
                    data.ReadInt32();
                    Join(client, data.ReadCString());
                    break;

                case SID_CHATCOMMAND:
                    if (client.Channel != null)
                        Command(client, data.ReadCString());
                    break;

                case SID_FRIENDSLIST:
                    List<string> friends = FriendsOf(client.Account);
                    reply.InsertByte((byte)friends.Count);
                    foreach (string friend in friends)
                    {
                        reply.InsertCString(friend);
                        InsertFriendState(reply, client.Account, friend);
                    }
                    Send(client, SID_FRIENDSLIST, reply);
                    break;
            }
        }

        private void Command(Client client, string text)
        {
            if (!text.StartsWith("/"))
            {
                foreach (Client other in InChannel(client.Channel))
                    if (other != client)
                        Event(other, EID_TALK, client, text);
                return;
            }
            string[] words = text.Substring(1).Split(new char[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLower())
            {
                case "join":
                case "j":
                    if (rest != "") Join(client, rest);
                    break;
                case "me":
                case "emote":
                    foreach (Client other in InChannel(client.Channel))
                        Event(other, EID_EMOTE, client, rest);
                    break;
                case "w":
                case "whisper":
                case "m":
                case "msg":
                    string[] parts = rest.Split(new char[] { ' ' }, 2);
                    Client target = Find(parts[0]);
                    if (target == null)
                        Event(client, EID_ERROR, null, "That user is not logged on.");
                    else
                    {
                        string message = parts.Length > 1 ? parts[1] : "";
                        Event(target, EID_WHISPER, client, message);
                        Event(client, EID_WHISPERSENT, target, message);
                    }
                    break;
                case "f":
                case "friends":
                    Friends(client, rest);
                    break;
                // Every other command, /help and /whois among them, gets this error here, while
                // the real server carries them out.
                default:
                    Event(client, EID_ERROR, null, "That is not a valid command. Type /help or /? for more info.");
                    break;
            }
        }

        private void Join(Client client, string channel)
        {
            Leave(client);
            client.Channel = channel;
            client.Flags = InChannel(channel).Count == 1 ? 0x02 : 0;
            Event(client, EID_CHANNEL, null, channel, 0);
            foreach (Client other in InChannel(channel))
            {
                Event(client, EID_SHOWUSER, other, StatString(other), other == client ? 0 : other.Flags);
                if (other != client)
                    Event(other, EID_JOIN, client, StatString(client), 0);
            }
            if (client.Flags != 0)
                Event(client, EID_USERFLAGS, client, StatString(client), client.Flags);
            NotifyFriendsOf(client);
        }

        private void Leave(Client client)
        {
            if (client.Channel == null)
                return;
            string channel = client.Channel;
            client.Channel = null;
            foreach (Client other in InChannel(channel))
                Event(other, EID_LEAVE, client, "");
        }

        private void Friends(Client client, string text)
        {
            string[] words = text.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string action = words.Length > 0 ? words[0].ToLower() : "list";
            string name = words.Length > 1 ? words[1].Trim() : "";
            List<string> friends = FriendsOf(client.Account);
            int index = friends.FindIndex(f => f.Equals(name, StringComparison.OrdinalIgnoreCase));
            DataBuffer reply = new DataBuffer();
            switch (action)
            {
                case "a":
                case "add":
                    if (name == "" || index >= 0 || name.Equals(client.Account, StringComparison.OrdinalIgnoreCase))
                    {
                        Event(client, EID_ERROR, null, name == "" ? "Whom do you want to add?" : "You cannot add " + name + ".");
                        return;
                    }
                    friends.Add(name);
                    reply.InsertCString(name);
                    InsertFriendState(reply, client.Account, name);
                    Send(client, SID_FRIENDSADD, reply);
                    Event(client, EID_INFO, null, "Added " + name + " to your friends list.");
                    return;
                case "r":
                case "rem":
                case "remove":
                case "p":
                case "promote":
                case "d":
                case "demote":
                    if (index < 0)
                    {
                        Event(client, EID_ERROR, null, name + " was not in your friends list.");
                        return;
                    }
                    if (action.StartsWith("r"))
                    {
                        friends.RemoveAt(index);
                        reply.InsertByte((byte)index);
                        Send(client, SID_FRIENDSREMOVE, reply);
                        Event(client, EID_INFO, null, "Removed " + name + " from your friends list.");
                        return;
                    }
                    int moved = action.StartsWith("p") ? index - 1 : index + 1;
                    if (moved < 0 || moved >= friends.Count)
                        return;
                    friends.RemoveAt(index);
                    friends.Insert(moved, name);
                    reply.InsertByte((byte)index);
                    reply.InsertByte((byte)moved);
                    Send(client, SID_FRIENDSPOSITION, reply);
                    Event(client, EID_INFO, null, (action.StartsWith("p") ? "Promoted " : "Demoted ") + name + " in your friends list.");
                    return;
                case "l":
                case "list":
                    Event(client, EID_INFO, null, "Your friends are:");
                    for (int i = 0; i < friends.Count; i++)
                    {
                        Client friend = Find(friends[i]);
                        Event(client, EID_INFO, null, (i + 1) + ": " + friends[i] + ", " + (friend == null ? "offline" : friend.Channel == null ? "using " + friend.Product + " (not in chat)" : "using " + friend.Product + " in the channel " + friend.Channel));
                    }
                    return;
                default:
                    Event(client, EID_ERROR, null, "That is not a valid friends command.");
                    return;
            }
        }

        private List<string> FriendsOf(string account)
        {
            if (!m_Friends.ContainsKey(account))
                m_Friends[account] = new List<string>();
            return m_Friends[account];
        }

        /// <summary>
        /// Status (1 when the friend lists you too), location (0 offline, 1 not in chat, 2 in a
        /// channel), product and channel.
        /// </summary>
        private void InsertFriendState(DataBuffer buffer, string account, string friendName)
        {
            Client friend = Find(friendName);
            buffer.InsertByte((byte)(FriendsOf(friendName).Exists(f => f.Equals(account, StringComparison.OrdinalIgnoreCase)) ? 1 : 0));
            buffer.InsertByte((byte)(friend == null ? 0 : friend.Channel == null ? 1 : 2));
            buffer.InsertDwordString(friend == null ? "" : friend.Product);
            buffer.InsertCString(friend == null || friend.Channel == null ? "" : friend.Channel);
        }

        /// <summary>
        /// Sends SID_FRIENDSUPDATE to everyone online who lists this user as a friend.
        /// </summary>
        private void NotifyFriendsOf(Client client)
        {
            foreach (Client other in m_Clients)
            {
                int index = FriendsOf(other.Account).FindIndex(f => f.Equals(client.Account, StringComparison.OrdinalIgnoreCase));
                if (index < 0) continue;
                DataBuffer update = new DataBuffer();
                update.InsertByte((byte)index);
                InsertFriendState(update, other.Account, client.Account);
                Send(other, SID_FRIENDSUPDATE, update);
            }
        }

        private Client Find(string name)
        {
            name = name.TrimStart('*');
            return m_Clients.Find(c => c.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        private List<Client> InChannel(string channel)
        {
            return m_Clients.FindAll(c => channel != null && channel.Equals(c.Channel, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The product code reversed, as the statstring starts.
        /// </summary>
        private static string StatString(Client client)
        {
            char[] code = client.Product.ToCharArray();
            Array.Reverse(code);
            return new string(code);
        }

        /// <summary>
        /// Role-playing clients see every name as "character*account"; these logins have no
        /// character.
        /// </summary>
        private static string NameFor(Client viewer, Client user)
        {
            return viewer.Product == "D2DV" || viewer.Product == "D2XP" ? "*" + user.Name : user.Name;
        }

        private void Event(Client to, int id, Client user, string text, int flags = -1)
        {
            DataBuffer buffer = new DataBuffer();
            buffer.InsertInt32(id);
            buffer.InsertInt32(flags >= 0 ? flags : user == null ? 0 : user.Flags);
            buffer.InsertInt32(user == null ? 0 : user.Ping);
            buffer.InsertInt32(0);
            buffer.InsertInt32(unchecked((int)0xBAADF00D));
            buffer.InsertInt32(unchecked((int)0xBAADF00D));
            buffer.InsertCString(user == null ? "" : NameFor(to, user));
            buffer.InsertCString(text);
            Send(to, SID_CHATEVENT, buffer);
        }

        private static void Send(Client client, byte id, DataBuffer data)
        {
            byte[] body = data.GetData();
            DataBuffer packet = new DataBuffer();
            packet.InsertByte(0xFF);
            packet.InsertByte(id);
            packet.InsertInt16((short)(body.Length + 4));
            packet.InsertByteArray(body);
            try { client.Socket.Send(packet.GetData()); }
            catch (SocketException) { }
        }
    }
}
