/*
 * Keeps one chat channel's user list, header label and window title in step with server events,
 * and screens talk, whisper and emote text through a spam score that fades over time. Event
 * handlers such as OnJoin, OnUserFlags and OnLeave turn raw server names into display names with
 * PerspectiveParse. They echo a line to the profile's rich text box when settings allow, then hand
 * the change to AddUser or RemoveUser, which run on the form's UI thread and edit m_Users and the
 * list view together. The spam log is a set of parallel dictionaries keyed by infraction number,
 * written by CheckChatSpam and aged every second by a thread-pool timer, both under a lock on
 * m_SpamLogInfracts. List view items are keyed by raw name, so m_Users and the list must always
 * change together.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using System.Drawing;
using Telsalia.Interaction;
using Telsalia.Interface.Users;
using Telsalia.Profiles;
using Telsalia.Interface.Conversations;

namespace Telsalia.Interface.Users {
    public class Channel {
        /// <summary>
        /// Called from the constructor, so aging starts as soon as a Channel exists; the timer is
        /// held in m_SpamLogGCTimer.
        /// </summary>
        void InitSpamLogGCTimer() {
            // Runs every second on a thread-pool thread, not the UI thread, so it holds the same
            // lock as CheckChatSpam while it edits the logs. Each infraction older than 200
            // seconds is dropped along with every map entry that points to it. Younger ones have
            // their score cut to 80% per tick, so a score of 6 falls to 4.8 after one second.
            m_SpamLogGCTimer = new System.Threading.Timer(new TimerCallback((stateInfo) => {
                // One timestamp per tick, so every entry in this pass is aged against the same
                // instant.
                var curTime = DateTime.Now;
                int infractAt = 0;
                lock (m_SpamLogInfracts)
                for (int i = 0; i < m_SpamLogInfracts.Count; i++) {
                    infractAt = m_SpamLogInfracts[i];
                    // An entry with no recorded time is neither removed nor decayed.
                    if (m_SpamLogInfractTimes.ContainsKey(infractAt)) {
                        // Each hit in CheckChatSpam moves this time forward, so a source that
                        // keeps sending never expires, though its score still shrinks each second.
                        if (curTime.Subtract(m_SpamLogInfractTimes[infractAt]).TotalSeconds > 200) {
                            m_SpamLogInfractTimes.Remove(infractAt);
                            if (m_SpamLogInfractCounts.ContainsKey(infractAt))
                                m_SpamLogInfractCounts.Remove(infractAt);
                            if (m_SpamLogInfractScores.ContainsKey(infractAt))
                                m_SpamLogInfractScores.Remove(infractAt);
                            // The reverse maps are keyed by text or user, so the owning key is
                            // found by walking Keys and Values in step; a Dictionary enumerates
                            // both in matching order.
                            if (m_SpamLogRepetition.ContainsValue(infractAt)) {
                                var keyEnumerator = m_SpamLogRepetition.Keys.GetEnumerator();
                                var valEnumerator = m_SpamLogRepetition.Values.GetEnumerator();
                                /* enumerators begin before first element */
                                for (int j = 0; j < m_SpamLogRepetition.Count; j++) {
                                    keyEnumerator.MoveNext();
                                    valEnumerator.MoveNext();
                                    if (valEnumerator.Current == infractAt) {
                                        // The loop breaks right after Remove because the
                                        // dictionary has changed and its enumerators must not be
                                        // advanced again.
                                        m_SpamLogRepetition.Remove(keyEnumerator.Current);
                                        break;
                                    }
                                }
                            }
                            // The same key search, for the user map.
                            if (m_SpamLogUser.ContainsValue(infractAt)) {
                                var keyEnumerator = m_SpamLogUser.Keys.GetEnumerator();
                                var valEnumerator = m_SpamLogUser.Values.GetEnumerator();
                                /* enumerators begin before first element */
                                for (int j = 0; j < m_SpamLogUser.Count; j++) {
                                    keyEnumerator.MoveNext();
                                    valEnumerator.MoveNext();
                                    if (valEnumerator.Current == infractAt) {
                                        m_SpamLogUser.Remove(keyEnumerator.Current);
                                        break;
                                    }
                                }
                            }
                            // Remove works by value; the numbers in the list are distinct, so this
                            // is the element at i, and i-- keeps the next element from being
                            // skipped.
                            m_SpamLogInfracts.Remove(infractAt);
                            i--;
                        }
                        else {
                            // The entry is not yet stale, so it only decays.
                            if (m_SpamLogInfractScores.ContainsKey(infractAt))
                                m_SpamLogInfractScores[infractAt] *= 0.8;
                        }
                    }
                }
            }), null, 1000, 1000);
        }

        /// <summary>
        /// Returns the smallest non-negative number not in use, which reuses numbers the timer has
        /// freed. The numbers are distinct, so if none of 0..Count-1 is free, they are exactly that
        /// range and Count is free: {0,2,3} gives 1, {0,1} gives 2, and an empty list gives 0.
        /// Called only from CheckChatSpam inside its lock.
        /// </summary>
        int GetNextInfractNo() {
            for (int i = 0; i < m_SpamLogInfracts.Count; i++) {
                if (!m_SpamLogInfracts.Contains(i))
                    return i;
            }
            return m_SpamLogInfracts.Count;
        }

        /// <summary>
        /// Records an infraction by username or repeated content, updates the infraction end status with the new amount, and returns whether it exceeds the spam threshold.
        /// </summary>
        bool CheckChatSpam(string username, string text) {
            // The lock, shared with the timer tick, covers the whole try. Any exception inside is
            // swallowed and reported as not spam, so the message is still shown.
            lock (m_SpamLogInfracts)
            try {

                var curTime = DateTime.Now;
                int infracted = 0, newInfractNo = 0;
                bool updated = false, infracts = false;
                // len is fixed before the loop, so infractions appended during this call are not
                // visited again in the same call.
                for (int i = 0, len = m_SpamLogInfracts.Count; i < len; i++) {
                    infracted = m_SpamLogInfracts[i];

                    // Every listed number must have time, count and score entries; the indexers
                    // throw on a missing key, which ends in the catch.
                    var lastInfractTime = m_SpamLogInfractTimes[infracted];
                    var diff = curTime.Subtract(lastInfractTime);
                    var count = m_SpamLogInfractCounts[infracted];
                    var score = m_SpamLogInfractScores[infracted];
                    // The seconds since the last hit, spread over the hits so far: 3 seconds after
                    // an entry with count 3 gives 1. A hit in the same clock tick gives 0, so the
                    // added score is infinite and passes the threshold.
                    var interval = diff.TotalSeconds / count;

                    // Only the infraction that this text currently maps to is scored in this
                    // branch.
                    if (m_SpamLogRepetition.ContainsKey(text) && m_SpamLogRepetition[text] == infracted) {
                        // Repeated text adds length/100 divided by interval. A 200-character text
                        // repeated 2 seconds later with count 1 adds (200/100)/2 = 1.
                        score += (text.Length / 100.0) / (interval);
                        m_SpamLogInfractTimes[infracted] = curTime;
                        m_SpamLogInfractCounts[infracted] += 1;
                        m_SpamLogInfractScores[infracted] = score;
                        // The count is logged as it was before this hit.
                        Console.WriteLine("infraction data:  rep [ #" + infracted + "  txt \"" + text + "\"  diff " + diff + "  amo " + count + "  diffend " + interval + "  infractend " + score + " ]");
                        updated = true;
                        // Six is the spam threshold; once set, the flag stays set even if a later
                        // entry in this call scores lower.
                        if (score > 6) infracts = true;
                        // A repeated text from a user not yet tracked starts that user's entry at
                        // score 1, without scoring the user on this message.
                        if (!m_SpamLogUser.ContainsKey(username)) {
                            newInfractNo = GetNextInfractNo();
                            m_SpamLogInfracts.Add(newInfractNo);
                            m_SpamLogUser.Add(username, newInfractNo); //new infraction up by user (splitting highly offensive repeated words into charunit values)
                            m_SpamLogInfractTimes.Add(newInfractNo, curTime);
                            m_SpamLogInfractCounts.Add(newInfractNo, 1);
                            m_SpamLogInfractScores.Add(newInfractNo, 1);
                            Console.WriteLine("infraction data:  newusr [ #" + newInfractNo + "  usr \"" + username + "\"  diff 1  amo 1  diffend 1  infractend 1 ]");
                        }
                    }
                    // This test runs independently of the text branch, against the same infracted
                    // number.
                    if (m_SpamLogUser.ContainsKey(username) && m_SpamLogUser[username] == infracted) {
                        // Every message from a tracked user adds 1/interval. A second message 0.5
                        // seconds after a single earlier one adds 1/0.5 = 2.
                        score += 1 / (interval);
                        m_SpamLogInfractTimes[infracted] = curTime;
                        m_SpamLogInfractCounts[infracted] += 1;
                        m_SpamLogInfractScores[infracted] = score;
                        Console.WriteLine("infraction data:  usr [ #" + infracted + "  usr \"" + username + "\"  diff " + diff + "  amo " + count + "  diffend " + interval + "  infractend " + score + " ]");
                        updated = true;
                        // Ignoring decay, three lines from one user 0.5 seconds apart reach 1,
                        // then 1 + 1/0.5 = 3, then count 2 gives interval 0.25 and 3 + 4 = 7,
                        // which is spam.
                        if (score > 6) infracts = true;
                        // A tracked user sending new text starts an entry for that text at
                        // length/100, so a 50-character line starts at 0.5.
                        if (!m_SpamLogRepetition.ContainsKey(text)) {
                            newInfractNo = GetNextInfractNo();
                            m_SpamLogInfracts.Add(newInfractNo);
                            m_SpamLogRepetition.Add(text, newInfractNo); //new infraction up by spam
                            m_SpamLogInfractTimes.Add(newInfractNo, curTime);
                            m_SpamLogInfractCounts.Add(newInfractNo, 1);
                            m_SpamLogInfractScores.Add(newInfractNo, text.Length / 100.0);
                            Console.WriteLine("infraction data:  newrep [ #" + newInfractNo + "  txt \"" + text + "\"  diff 1  amo 1  diffend 1  infractend " + (text.Length / 100.0) + " ]");
                        }
                    }
                }
                // Nothing matched, so two entries are made at once, the text at length/100 and the
                // user at 1, and a first message never counts as spam.
                if (!updated) { //new infraction by username && new infraction by spam
                    newInfractNo = GetNextInfractNo();
                    m_SpamLogInfracts.Add(newInfractNo);
                    m_SpamLogRepetition.Add(text, newInfractNo); //new infraction up by spam
                    m_SpamLogInfractTimes.Add(newInfractNo, curTime);
                    m_SpamLogInfractCounts.Add(newInfractNo, 1);
                    m_SpamLogInfractScores.Add(newInfractNo, text.Length / 100.0);
                    Console.WriteLine("infraction data:  newrep [ #" + newInfractNo + "  txt \"" + text + "\"  diff 1  amo 1  diffend 1  infractend " + (text.Length / 100.0) + " ]");
                    newInfractNo = GetNextInfractNo();
                    m_SpamLogInfracts.Add(newInfractNo);
                    m_SpamLogUser.Add(username, newInfractNo); //new infraction up by user (splitting highly offensive repeated words into charunit values)
                    m_SpamLogInfractTimes.Add(newInfractNo, curTime);
                    m_SpamLogInfractCounts.Add(newInfractNo, 1);
                    m_SpamLogInfractScores.Add(newInfractNo, 1);
                    Console.WriteLine("infraction data:  newusr [ #" + newInfractNo + "  usr \"" + username + "\"  diff 1  amo 1  diffend 1  infractend 1 ]");
                }
                // True when any entry touched in this call went over 6.
                return infracts;
            }
            catch (Exception) {
                return false;
            }

        }

        /// <summary>
        /// Handles a user listed as already present. The echo is off by default, and the user is
        /// added or refreshed as visible.
        /// </summary>
        public void OnShowUser(string username, string statstring, int flags, int ping) {
            //<chat-show>
            string user = PerspectiveParse(username);
            UserStats stats = new UserStats(statstring);
            if (ProfileControl.Global.GetSetting("Interface", "ShowUserInChannelMessages").ToBoolean(false))
                m_frmProfile.RichTextBox.AddTextNodes(
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, user),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, " is in the channel using "),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, stats.ParsedStatString),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, "."));
            AddUser(user, username, stats, ping, flags);
        }

        /// <summary>
        /// Same path as OnShowUser but echoed by default. Both keep the raw name as the key and the
        /// perspective name for display.
        /// </summary>
        public void OnJoin(string username, string statstring, int flags, int ping) {
            //<chat-joined>
            string user = PerspectiveParse(username);
            UserStats stats = new UserStats(statstring);
            if (ProfileControl.Global.GetSetting("Interface", "ShowJoinLeaveMessages").ToBoolean(true))
                m_frmProfile.RichTextBox.AddTextNodes(
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, user),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, " has joined the channel using "),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, stats.ParsedStatString),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, "."));
            AddUser(user, username, stats, ping, flags);
        }

        /// <summary>
        /// The echo uses the display name, while RemoveUser gets the raw name, because list items
        /// and m_Users entries are matched by raw name.
        /// </summary>
        public void OnLeave(string username) {
            //<chat-left>
            string user = PerspectiveParse(username);
            if (ProfileControl.Global.GetSetting("Interface", "ShowJoinLeaveMessages").ToBoolean(true))
                m_frmProfile.RichTextBox.AddTextNodes(
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, user),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, " has left the channel."));
            RemoveUser(username);
        }

        /// <summary>
        /// A spam-flagged whisper is dropped entirely: it is neither shown nor passed to the
        /// command processor.
        /// </summary>
        public void OnWhisper(string username, string text) {
            //<chat-whisper>
            if (!CheckChatSpam(username, text)) {
                string user = PerspectiveParse(username);

                m_frmProfile.RichTextBox.AddTextNodes(
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_WhisperedFromName, user),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_WhisperedFromText, text));
                // A whisperer outside the channel has no list entry, so a temporary ChannelUser
                // with empty stats, ping 0 and flags 0 gives the command source a user.
                CommandProcessor.ProcessCommand(new CommandSource(CommandSourcePlace.Whisper, GetUserByRealName(username) ?? new ChannelUser(user, username, new UserStats(""), 0, 0), m_frmProfile.Profile), text);
            }
        }

        public void OnTalk(string username, string text) {
            //<chat-talk>
            if (!CheckChatSpam(username, text)) {
                string user = PerspectiveParse(username);

                m_frmProfile.RichTextBox.AddTextNodes(
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_UserName, user),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_NormalText, text));
                // The source user is looked up by raw name, ignoring case, and is null when the
                // talker has no entry.
                CommandProcessor.ProcessCommand(new CommandSource(CommandSourcePlace.Channel, GetUserByRealName(username), m_frmProfile.Profile), text);
            }
        }

        public void OnBroadcast(string text) {
            //<chat-broadcast>
            m_frmProfile.RichTextBox.AddTextNodes(FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Info, "<Broadcast> " + text));
        }
        /// <summary>
        /// The sender is shown through the perspective like other names.
        /// </summary>
        public void OnBroadcast(string username, string text) {
            //<chat-broadcast-username>
            string user = PerspectiveParse(username);
            m_frmProfile.RichTextBox.AddTextNodes(FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Info, "<Broadcast: " + user + "> " + text));
        }

        /// <summary>
        /// JoinedChannel empties the list first, and then the ordering setting is reread, so users
        /// arriving after this event are placed by the current setting.
        /// </summary>
        public void OnChannel(string channelName, byte channelFlags) {
            //<chat-channel>
            m_frmProfile.RichTextBox.AddTextNodes(
                FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, "Joined channel: "),
                FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, channelName));
            m_frmProfile.AddRecentChannel(channelName);
            //users may come after channel event, and users may also be empty
            JoinedChannel(channelName, channelFlags);
            m_Order = ProfileControl.Global.GetSetting("Interface", "OrderChannel").ToInteger(0);

        }

        /// <summary>
        /// An empty stat string becomes null stats. AddUser then keeps the existing stat string and
        /// leaves stats and ping out of its change test.
        /// </summary>
        public void OnUserFlags(string username, string statstring, int flags, int ping) {
            //<chat-user><username>
            string user = PerspectiveParse(username);
            UserStats stats;
            if (statstring != "")
                stats = new UserStats(statstring);
            else
                stats = null;
            // FlagsUpdate keeps a known user's hidden state, and adds a user not yet listed as
            // hidden.
            FlagsUpdate(user, username, stats, ping, flags);
            // The channel operator flag is reported here as having ops.
            if (((BattleNetUserFlags)flags & BattleNetUserFlags.ChannelOperator) == BattleNetUserFlags.ChannelOperator) {
                // Comparing the raw name with the connection's own unique name selects the
                // first-person message.
                if (username == m_frmProfile.PacketThread.UniqueUsername) {
                    m_frmProfile.RichTextBox.AddTextNodes(
                        FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, "You, "),
                        FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, user),
                        FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, ", have ops."));
                }
                else {
                    m_frmProfile.RichTextBox.AddTextNodes(
                        FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Username, user),
                        FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Status, " has ops."));
                }
            }
        }

        public void OnWhisperSent(string username, string text) {
            string user = PerspectiveParse(username);
            m_frmProfile.RichTextBox.AddTextNodes(
                FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_WhisperedToName, user),
                FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_WhisperedToText, text));
        }

        public void OnInfo(string text) {
            m_frmProfile.RichTextBox.AddTextNodes(FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Info, text));
        }

        public void OnError(string text) {
            m_frmProfile.RichTextBox.AddTextNodes(FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Error, text));
        }

        /// <summary>
        /// Emotes pass the same spam check, but unlike talk and whispers they are not sent to the
        /// command processor.
        /// </summary>
        public void OnEmote(string username, string text) {
            //<chat-emote>
            if (!CheckChatSpam(username, text)) {
                string user = PerspectiveParse(username);
                m_frmProfile.RichTextBox.AddTextNodes(
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_EmotedName, user),
                    FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_EmotedText, text));
            }
        }

        /// <summary>
        /// Records this connection's own user with ping and flags 0. GetListViewItem later replaces
        /// it with the listed user whose raw name matches the connection's unique name.
        /// </summary>
        public void OnEnterChat(string username, string statstring) {
            //<chat-enter>
            string user = PerspectiveParse(username);
            UserStats stats = new UserStats(statstring);
            m_frmProfile.LoadQuickChannels();
            m_You = new ChannelUser(user, username, stats, 0, 0);
        }

        public string ChannelName { get { return m_ChannelName; } }
        public BattleNetChannelFlags ChannelFlags { get { return m_ChannelFlags; } }

        public ChannelUser You { get { return m_You; } }

        /// <summary>
        /// Returns the live list. TrimExcess on each read shrinks the 1024-entry starting capacity
        /// down to the current count.
        /// </summary>
        public List<ChannelUser> Users {
            get {
                m_Users.TrimExcess();
                return m_Users;
            }
        }

        /// <summary>
        /// Matches the display name, ignoring case in the current culture, and returns the first
        /// hit or null.
        /// </summary>
        public ChannelUser GetUser(string username) {
            foreach (ChannelUser u in m_Users) {
                if (u.Username.Equals(username, StringComparison.CurrentCultureIgnoreCase))
                    return u;
            }
            return null;
        }
        /// <summary>
        /// Same as GetUser but on the raw server name, the key used by the list view; AddUser and
        /// RemoveUser match that name case-sensitively instead.
        /// </summary>
        public ChannelUser GetUserByRealName(string username) {
            foreach (ChannelUser u in m_Users) {
                if (u.RealUsername.Equals(username, StringComparison.CurrentCultureIgnoreCase))
                    return u;
            }
            return null;
        }

        /// <summary>
        /// Null until the first join and empty after Disconnect.
        /// </summary>
        string m_ChannelName;
        /// <summary>
        /// The ordering setting read in OnChannel; AddToList chooses its placement rule from it.
        /// </summary>
        int m_Order;

        /// <summary>
        /// Users in the order they were added; the list view's order is set separately by
        /// AddToList.
        /// </summary>
        List<ChannelUser> m_Users = new List<ChannelUser>(1024);
        ChannelUser m_You;

        /// <summary>
        /// Starts as not in chat; JoinedChannel replaces it with the server's flags.
        /// </summary>
        BattleNetChannelFlags m_ChannelFlags = BattleNetChannelFlags.NotInChat;

        frmProfile m_frmProfile;
        ListView m_lv;
        Label m_lbl;

        /// <param name="infractNo">A store of all unexpired infractions wherein each infraction is identified by an increasing counter</param>
        List<int> m_SpamLogInfracts = new List<int>();

        /// <param name="infractAt">A cross-reference of detected spam texts wherein each text is keyed to the last infraction it correlates to</param>
        Dictionary<string, int> m_SpamLogRepetition = new Dictionary<string, int>();

        /// <param name="infractAt">A cross-reference of detected users wherein each user is keyed to the last infraction they correlate to</param>
        Dictionary<string, int> m_SpamLogUser = new Dictionary<string, int>();

        /// <param name="infractAt">The time of the last infraction dependent on the infraction number</param>
        Dictionary<int, DateTime> m_SpamLogInfractTimes = new Dictionary<int, DateTime>();

        /// <param name="infractAt">The count of the number of times a correlate is listed dependent on the infraction number</param>
        Dictionary<int, int> m_SpamLogInfractCounts = new Dictionary<int, int>();

        /// <param name="infractAt">A coeffecient of emphasis calculated from the number of users of the same correlate in close proximity of time dependent on the infraction number</param>
        Dictionary<int, double> m_SpamLogInfractScores = new Dictionary<int, double>();
        /// <summary>
        /// The field keeps the timer reachable; a System.Threading.Timer with no reference can be
        /// collected and stop firing.
        /// </summary>
        System.Threading.Timer m_SpamLogGCTimer;

        /// <summary>
        /// The spam timer starts here, so its first tick runs one second after construction,
        /// whatever the connection state.
        /// </summary>
        public Channel(frmProfile main, ListView listview, Label label) {
            m_frmProfile = main;
            m_lv = listview;
            m_lbl = label;
            InitSpamLogGCTimer();
        }

        delegate void TimerCallbackDelegate(object stateInfo);
        /// <summary>
        /// Parameterless delegate passed to the form's Invoke, so list and label edits run on the
        /// UI thread.
        /// </summary>
        delegate void ChannelDelegate();

        /// <summary>
        /// Runs on the UI thread through Invoke, and the caller waits for it to finish. An existing
        /// entry is found by exact raw name. If nothing shown has changed, it returns early;
        /// otherwise it updates the entry and swaps in a rebuilt list item. Only an unseen raw name
        /// is appended to m_Users, placed by AddToList and counted in the header.
        /// </summary>
        void AddUser(string username, string realUsername, UserStats stats, int ping, int flags, bool invisible) {
            m_frmProfile.Invoke(new ChannelDelegate(
                delegate {
                    for (int i = 0; i < m_Users.Count; i++) {
                        if (m_Users[i].RealUsername.Equals(realUsername)) {
                            // With null stats, the change test leaves out the stat string and ping
                            // because no new stat string was given.
                            if (stats == null) {
                                if (m_Users[i].Username == username && (int)m_Users[i].Flags == flags && m_Users[i].Invisible == invisible)
                                    return;
                            }
                            else {
                                if (m_Users[i].Username == username && m_Users[i].StatString.RawStatString == stats.RawStatString && m_Users[i].Ping == ping && (int)m_Users[i].Flags == flags && m_Users[i].Invisible == invisible)
                                    return;
                            }
                            m_Users[i].Username = username;
                            if (stats != null)
                                m_Users[i].SetStatString(stats.RawStatString);
                            m_Users[i].Ping = ping;
                            m_Users[i].Flags = (BattleNetUserFlags)flags;
                            m_Users[i].Invisible = invisible;
                            // The rebuilt item replaces the user's item, found by its raw name.
                            m_lv.Items[m_lv.Items.IndexOfKey(realUsername)] = GetListViewItem(m_Users[i]);
                            return;
                        }
                    }
                    // The entry goes into m_Users before AddToList, which works out the row
                    // position from m_Users plus the new user.
                    ChannelUser user = new ChannelUser(username, realUsername, stats, ping, flags, invisible);
                    m_Users.Add(user);
                    AddToList(user);
                    UpdateHeader();
                }
            ));
        }
        /// <summary>
        /// Overload for join and show events, where the user is always visible.
        /// </summary>
        void AddUser(string username, string realUsername, UserStats stats, int ping, int flags) {
            AddUser(username, realUsername, stats, ping, flags, false);
        }

        public void RemoveUser(string username) {
            m_frmProfile.Invoke(new ChannelDelegate(
                delegate {
                    for (int i = 0; i < m_Users.Count; i++) {
                        // Exact, case-sensitive match on the raw name. The list view's item is
                        // keyed by that name.
                        if (m_Users[i].RealUsername.Equals(username)) {
                            m_Users.RemoveAt(i);
                            m_lv.Items.RemoveByKey(username);
                            UpdateHeader();
                            return;
                        }
                    }
                }
            ));
        }
        /// <summary>
        /// Looks up the raw name, then hands off to AddUser with the user's current hidden state. A
        /// name with no entry is added hidden, so it shows gray with State: Hidden.
        /// </summary>
        public void FlagsUpdate(string username, string realUsername, UserStats stats, int ping, int flags) {
            for (int i = 0; i < m_Users.Count; i++) {
                if (m_Users[i].RealUsername.Equals(realUsername)) {
                    AddUser(username, realUsername, stats, ping, flags, m_Users[i].Invisible);
                    return;
                }
            }
            AddUser(username, realUsername, stats, ping, flags, true);
        }
        /// <summary>
        /// Clears the list and the users and shows Offline. The channel name is emptied, but the
        /// channel flags and m_You keep their values.
        /// </summary>
        public void Disconnect() {
            m_frmProfile.Invoke(new ChannelDelegate(
                delegate {
                    m_lv.Items.Clear();
                    m_Users.Clear();
                    UpdateHeader("Offline");
                    m_ChannelName = "";
                }));
        }
        /// <summary>
        /// Changes only the header; the user list is left as it is.
        /// </summary>
        public void Connecting() {
            m_frmProfile.Invoke(new ChannelDelegate(
                delegate {
                    UpdateHeader("Connecting...");
                }));
        }
        /// <summary>
        /// Like Disconnect, but keeps the channel name; the window title also adds the user's own
        /// name and namespace.
        /// </summary>
        public void OutsideChat() {
            m_frmProfile.Invoke(new ChannelDelegate(
                delegate {
                    m_lv.Items.Clear();
                    m_Users.Clear();
                    UpdateHeader("Not in Chat");
                }));
        }
        /// <summary>
        /// Name and flags are set on the calling thread before Invoke, so UpdateHeader inside
        /// already shows the new channel with a count of 0.
        /// </summary>
        public void JoinedChannel(string channelName, byte channelFlags) {
            m_ChannelName = channelName;
            m_ChannelFlags = (BattleNetChannelFlags)channelFlags;
            m_frmProfile.Invoke(new ChannelDelegate(
                delegate {
                    m_lv.Items.Clear();
                    m_Users.Clear();
                    UpdateHeader();
                }));
        }

        /// <summary>
        /// With channel Lobby and 3 users, the label reads " - Lobby - 3 Users - ". The window
        /// title adds the profile name, "(silent) " when the silent flag is set, " as " plus the
        /// user's own display name once known, and " on " plus the connection's namespace.
        /// </summary>
        void UpdateHeader() {
            m_lbl.Text = " - " + ChannelName + " - " + Users.Count + " Users - ";
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Channel name: " + ChannelName);
            builder.AppendLine("Users in channel: " + Users.Count);
            // Trimming newline characters from both ends drops the newline left by the last
            // AppendLine, so the tag is two lines.
            m_lbl.Tag = builder.ToString().Trim(Environment.NewLine.ToCharArray());

            m_frmProfile.Text = m_frmProfile.Profile.ProfileName + " - Channel " + ChannelName + " (" + Users.Count + ")" + ((ChannelFlags & BattleNetChannelFlags.Silent) == BattleNetChannelFlags.Silent ? "(silent) " : "") +
                (You == null ? "" : " as " + You.Username) + " on " + m_frmProfile.PacketThread.Namespace;
        }
        /// <summary>
        /// Used for fixed states. Only the exact text "Not in Chat" adds the user's own name and
        /// the namespace to the title.
        /// </summary>
        void UpdateHeader(string text) {
            m_lbl.Text = " - " + text + " - ";
            m_lbl.Tag = text;
            if (text == "Not in Chat") {
                text += (You == null ? "" : " as " + You.Username) + " on " + m_frmProfile.PacketThread.Namespace;
            }
            m_frmProfile.Text = m_frmProfile.Profile.ProfileName + " - " + text;
        }

        /// <summary>
        /// Builds one list row. Text is the display name, and Name is the raw name that IndexOfKey
        /// and RemoveByKey look up. Subitems hold a colored ping and the clan tag, and the tooltip
        /// lists namespace, character, stat string, flags, ping and hidden state.
        /// </summary>
        ListViewItem GetListViewItem(ChannelUser user) {
            ListViewItem ret = new ListViewItem();
            string @namespace = m_frmProfile.PacketThread.Namespace;
            string charHandle = "";

            string flags = "0x0 (Normal)";
            string statstring = "(Unknown)";
            string ping = "0ms";

            // A display name containing '@' replaces the namespace with the part after the first
            // '@', so "joe@East" shows namespace East.
            if (user.Username.Contains("@")) {
                @namespace = user.Username.Split('@')[1];
            }

            // The raw name is "character*account" for some clients; the part before '*' becomes
            // the character handle, and the shown name stays as the perspective made it.
            if (user.RealUsername.Contains("*")) {
                charHandle = user.RealUsername.Split('*')[0];
            }

            // For these two client codes, a character on a realm replaces any handle taken from
            // the raw name with its prefix plus character name.
            if (user.StatString.ClientCode == "D2DV" || user.StatString.ClientCode == "D2XP") {
                if (user.StatString.Diablo2.OnRealm) {
                    charHandle = user.StatString.Diablo2.CharacterNamePrefix + user.StatString.Diablo2.CharacterName;
                }
            }

            // The enum "X" format pads the hex digits to the width of the enum's underlying type;
            // the name list follows in parentheses.
            flags = "0x" + user.Flags.ToString("X") + " (" + user.Flags.ToString() + ")";

            string tempstatstring = user.StatString.RawStatString;
            // Stat strings longer than 25 characters keep their first 22 plus " ...", which is 26
            // characters in all.
            if (tempstatstring.Length > 25)
                tempstatstring = tempstatstring.Substring(0, 22) + " ...";
            statstring = tempstatstring + " (" + user.StatString.ParsedStatString + ")";

            ping = user.Ping + "ms";

            StringBuilder builder = new StringBuilder();
            if (user.Username != user.RealUsername)
                builder.AppendLine("Actual name: " + user.RealUsername);
            builder.AppendLine("Namespace: " + @namespace);
            if (charHandle != "")
                builder.AppendLine("Character: " + charHandle);
            builder.AppendLine("Statstring: " + statstring);
            builder.AppendLine("Flags: " + flags);
            builder.AppendLine("Ping: " + ping);
            if (user.Invisible)
                builder.AppendLine("State: Hidden");
            ret.ToolTipText = builder.ToString().Trim(Environment.NewLine.ToCharArray());

            // Later checks win: hidden gray beats the representative color, which beats ops gold,
            // which beats squelched red.
            Color col = Color.White;
            if ((user.Flags & BattleNetUserFlags.Squelched) == BattleNetUserFlags.Squelched)
                col = Color.Red;
            if (user.HasOps)
                col = Color.Gold;
            if ((user.Flags & BattleNetUserFlags.BlizzardRepresentative) == BattleNetUserFlags.BlizzardRepresentative)
                col = Color.RoyalBlue;
            if (user.Invisible)
                col = Color.Gray;

            ret.ForeColor = col;
            // The row for this connection's own raw name is bold and also becomes m_You, with its
            // current flags and stats.
            if (user.RealUsername == m_frmProfile.PacketThread.UniqueUsername) {
                ret.Font = new Font(ret.Font, FontStyle.Bold);
                m_You = user;
            }
            ret.Name = user.RealUsername;
            ret.Text = user.Username;
            // Needed so each subitem keeps its own colors and font instead of the item's style.
            ret.UseItemStyleForSubItems = false;
            // The ping cell adds "ms" only up to 100, so 80 shows "80ms" and 150 shows "150".
            ret.SubItems.AddRange(new ListViewItem.ListViewSubItem[] {
                new ListViewItem.ListViewSubItem(ret, user.Ping + (user.Ping > 100 ? "" : "ms"), GetPingColor(user.Ping), Color.Black, ret.Font),
                new ListViewItem.ListViewSubItem(ret, user.StatString.ClanTag, Color.White, Color.Black, ret.Font)
            });
            ret.ImageIndex = user.StatString.IconIndex;

            return ret;
        }

        /// <summary>
        /// Finds where the new row goes without re-sorting the list. It builds replist, the raw
        /// names of m_Users followed by the new user, arranged by the m_Order rule. It then inserts
        /// the row at the first position whose name equals the new raw name, ignoring case. An
        /// empty list just takes the row.
        /// </summary>
        private void AddToList(ChannelUser newuser) {
            ListViewItem newitem = GetListViewItem(newuser);
            if (m_lv.Items.Count == 0) {
                m_lv.Items.Add(newitem);
                return;
            }
            int order = m_Order;
            ChannelUser user;
            string lastop = null;
            bool found = false;

            LinkedList<string> replist = new LinkedList<string>();

            // i runs up to Count inclusive; the extra pass handles newuser itself.
            for (int i = 0; i <= m_Users.Count; i++) {
                if (i == m_Users.Count) user = newuser;
                else user = m_Users[i];

                switch (order) {
                    case 1: /* join order, new last */
                        replist.AddLast(user.RealUsername);
                        break;

                    // The new name goes before the first name that sorts lower, culture-aware and
                    // ignoring case, so names run from high to low. With new "cow" and "cat"
                    // first, "cow" lands at index 0. Once found is set, passes that find no lower
                    // name stop appending. Case 3 behaves the same.
                    case 2: /* alphabetical desc */
                        foreach (String listuser in replist) {
                            if (string.Compare(listuser, newuser.RealUsername, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.StringSort) == -1) {
                                replist.AddBefore(replist.Find(listuser), newuser.RealUsername);
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                        replist.AddLast(user.RealUsername);
                        break;

                    case 3: /* alphabetical desc */
                        foreach (String listuser in replist) {
                            if (string.Compare(listuser, newuser.RealUsername, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.StringSort) == -1) {
                                replist.AddBefore(replist.Find(listuser), newuser.RealUsername);
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                        replist.AddLast(user.RealUsername);
                        break;

                    // Only flags exactly equal to the representative value count here. Each such
                    // user is appended and remembered, ops go just before the last one remembered
                    // (or at the end if none yet), and everyone else is prepended, so plain users
                    // come first.
                    case 4: /* reverse, bnet @'ed at bottom */
                        if (user.Flags == BattleNetUserFlags.BlizzardRepresentative) {
                            replist.AddLast(user.RealUsername);
                            lastop = user.RealUsername;
                        }
                        else if (user.HasOps) {
                            if (lastop == null) {
                                replist.AddLast(user.RealUsername);
                            }
                            else {
                                replist.AddBefore(replist.Find(lastop), user.RealUsername);
                            }
                        }
                        else {
                            replist.AddFirst(user.RealUsername);
                        }
                        break;

                    case 5: /* reverse join order, new first */
                        replist.AddFirst(user.RealUsername);
                        break;

                    // Mirror of case 2: the new name goes before the first name that sorts higher,
                    // so names run from low to high; case 7 behaves the same.
                    case 6: /* alphabetical asc */
                        foreach (String listuser in replist) {
                            if (string.Compare(listuser, newuser.RealUsername, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.StringSort) == 1) {
                                replist.AddBefore(replist.Find(listuser), newuser.RealUsername);
                                found = true;
                                break;
                            }
                        }
                        if (found) break;
                        replist.AddLast(user.RealUsername);
                        break;

                    case 7: /* alphabetical asc */
                        foreach (String listuser in replist) {
                            if (string.Compare(listuser, newuser.RealUsername, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.StringSort) == 1) {
                                replist.AddBefore(replist.Find(listuser), newuser.RealUsername);
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                            replist.AddLast(user.RealUsername);
                        break;

                    // Representatives are prepended and remembered. Ops go right after the last
                    // one remembered, or to the front if none, and plain users are appended.
                    // Several ops after one representative end up newest first.
                    default: /* normal, bnet @'ed at top */
                        if (user.Flags == BattleNetUserFlags.BlizzardRepresentative) {
                            replist.AddFirst(user.RealUsername);
                            lastop = user.RealUsername;
                        }
                        else if (user.HasOps) {
                            if (lastop == null) {
                                replist.AddFirst(user.RealUsername);
                            }
                            else {
                                replist.AddAfter(replist.Find(lastop), user.RealUsername);
                            }
                        }
                        else {
                            replist.AddLast(user.RealUsername);
                        }
                        break;
                }
            }

            // The insert index is the number of names ahead of the new name's first occurrence in
            // replist.
            int index = 0;
            foreach (String listuser in replist) {
                if (listuser.Equals(newuser.RealUsername, StringComparison.CurrentCultureIgnoreCase)) {
                    m_lv.Items.Insert(index, newitem);
                    break;
                }
                index++;
            }
        }

        /// <summary>
        /// 0 gives white. From 1 to 512, red rises while green stays full, so 257 gives (128, 255,
        /// 0). From 513 to 1024, green falls, from (255, 255, 0) at 513 to (255, 0, 0) at 1024.
        /// Anything above 1024 or below 0 is red.
        /// </summary>
        Color GetPingColor(int ping) {
            if (ping == 0) return Color.White;
            if (ping > 0 && ping <= 512) {
                return Color.FromArgb((ping - 1) / 2, 255, 0);
            }
            if (ping > 512 && ping <= 1024) {
                return Color.FromArgb(255, (511 - (ping - 513)) / 2, 0);
            }
            return Color.Red;
        }

        /// <summary>
        /// Thin wrapper over the UserStats constructor.
        /// </summary>
        UserStats ParseStatstring(string statstring) {
            return new UserStats(statstring);
        }

        /// <summary>
        /// Turns a raw server name into the display name. For the two client codes tested first,
        /// the raw name must contain '*'. The part before it fills %c and the part after fills %u
        /// in a format setting, so "Hero*acct" becomes "Hero (*acct)" by default and "*acct" stays
        /// "*acct". The Perspective setting then adjusts the '@' suffix.
        /// </summary>
        public string PerspectiveParse(string realName) {
            if (m_frmProfile.PacketThread.Client.Equals("D2DV") || m_frmProfile.PacketThread.Client.Equals("D2XP")) {
                String chara = realName.Split('*')[0];
                String txtname = realName.Split('*')[1];
                String newrealName;
                if (chara.Length > 0) //diablo with no char shouldnt matter
                    newrealName = ProfileControl.Global.GetSetting("Interface", "D2StyleWithChar").ToString("%c (*%u)");
                else
                    newrealName = ProfileControl.Global.GetSetting("Interface", "D2StyleWithoutChar").ToString("*%u");
                realName = newrealName.Replace("%c", chara).Replace("%u", txtname);
            }
            // 0 leaves the name as is. 1 toggles the namespace suffix for clients other than the
            // two codes tested there, 2 toggles it only for those two, 3 adds it when absent, and
            // 4 cuts from the first '@'. With namespace East, toggling turns "joe" into "joe@East"
            // and "ann@West" into "ann". Names ending in the fixed suffix tested in 1 and 2 are
            // left as they are.
            switch (ProfileControl.Global.GetSetting("Interface", "Perspective").ToInteger(0)) {
                case 1:
                    if (m_frmProfile.PacketThread.Client.Equals("WAR3") ||
                        m_frmProfile.PacketThread.Client.Equals("W3XP"))
                        break;
                    if (realName.EndsWith("@Blizzard"))
                        break;
                    if (realName.Contains("@"))
                        return realName.Split('@')[0];
                    return realName + "@" + m_frmProfile.PacketThread.Namespace;
                case 2:
                    if (m_frmProfile.PacketThread.Client.Equals("WAR3") ||
                        m_frmProfile.PacketThread.Client.Equals("W3XP")) {
                        if (realName.EndsWith("@Blizzard"))
                            break;
                        if (realName.Contains("@"))
                            return realName.Split('@')[0];
                        return realName + "@" + m_frmProfile.PacketThread.Namespace;
                    }
                    break;
                case 3:
                    if (!realName.Contains("@"))
                        return realName + "@" + m_frmProfile.PacketThread.Namespace;
                    break;
                case 4:
                    return realName.Split('@')[0];
            }
            return realName;
        }
    }
}
