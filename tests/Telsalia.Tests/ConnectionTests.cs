using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Telsalia.Profiles;
using Xunit;

namespace Telsalia.Tests
{
    /// <summary>
    /// The stand-in server, started once for the connection tests.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// One server instance serves every test in the "server" collection, so channels and
        /// logged-on users carry over between tests. That is why each test uses its own channel and
        /// user names.
        /// </summary>
        public readonly BnetServer.Server Server = new BnetServer.Server();

        public ServerFixture()
        {
            Server.Start(6112);
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    /// <summary>
    /// xUnit never runs tests of one collection in parallel. Proxy tests join this collection too,
    /// so they share the server without overlapping these tests.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    [Collection("server")]
    public class ConnectionTests : WithMainWindow
    {
        public static frmProfile Open(frmMain main, string name, string connection)
        {
            // The caller's lines are appended after the defaults, and a repeated key overrides the
            // earlier one. For example, HomeChannel=Talk wins over Lobby, and Product=D2DV wins
            // over STAR, as the assertions below rely on.
            App.WriteProfile(name, "[Connection]\nUsername=" + name + "\nPassword=secret\nProduct=STAR\nCDKey=1111-2222-3333\nHomeChannel=Lobby\n" + connection);
            ProfileControl.MakeProfile(name);
            main.OpenProfile(name);
            return frmProfile.GetForm(name);
        }

        private frmProfile Open(string name, string connection)
        {
            return Open(m_Main, name, connection);
        }

        /// <summary>
        /// Lets the spam check's score for the last sender fall again.
        /// </summary>
        private static void Pause()
        {
            // This sleeps about 1.5 s in total (150 × 10 ms) and keeps pumping window messages so
            // the forms still process incoming text meanwhile.
            for (int i = 0; i < 150; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void TwoProfilesLogOnChatWhisperJoinAndReconnect()
        {
            frmProfile a = Open("Ann", "Server=127.0.0.1\nHomeChannel=Talk\n");
            frmProfile b = Open("Bob", "Server=localhost\nHomeChannel=Talk\n");
            App.WaitFor(() => a.Channel.Users.Count == 2 && b.Channel.Users.Count == 2, "both in the channel");
            // Title format: "<profile> - Channel <name> (<count>) as <user> on <server>".
            Assert.Equal("Ann - Channel Talk (2) as Ann on 127.0.0.1", a.Text);
            // Exactly one of the two holds ops, never both or neither.
            Assert.True(a.Channel.You.HasOps ^ b.Channel.You.HasOps);
            Assert.Contains("Entered chat as Bob.", b.RichTextBox.Text);

            b.PacketThread.AddQueue("hello there");
            App.WaitFor(() => a.RichTextBox.Text.Contains("<Bob> hello there"), "talk");
            Assert.Contains("<Bob> hello there", b.RichTextBox.Text);
            // Without the pause, the next line could be counted as repeat traffic and not reach
            // Ann.
            Pause();
            b.PacketThread.AddQueue("/me waves");
            App.WaitFor(() => a.RichTextBox.Text.Contains("Bob waves"), "emote");
            Pause();
            // The target is written in lower case but still reaches Ann, so whisper targets match
            // regardless of case.
            b.PacketThread.AddQueue("/w ann psst");
            App.WaitFor(() => a.RichTextBox.Text.Contains("Bob whispers: psst"), "whisper");
            App.WaitFor(() => b.RichTextBox.Text.Contains("You whisper to Ann: psst"), "whisper sent");
            b.PacketThread.AddQueue("/w nobody hi");
            App.WaitFor(() => b.RichTextBox.Text.Contains("That user is not logged on."), "whisper error");

            b.PacketThread.AddQueue("/join Other");
            // Both sides must update: Ann's list drops to one, and Bob's title shows the new
            // channel with one user.
            App.WaitFor(() => a.Channel.Users.Count == 1 && b.Text.StartsWith("Bob - Channel Other (1)"), "join");
            Assert.Contains("Bob has left the channel.", a.RichTextBox.Text);
            // A joined channel is added to the channels drop-down.
            Assert.Contains(App.Field<ToolStripDropDownButton>(b, "mnuChannels").DropDownItems.Cast<ToolStripItem>(), item => item.Text == "Other");

            b.PacketThread.Socket_Disconnect();
            // A disconnect empties the channel list and sets the title to "<profile> - Offline".
            App.WaitFor(() => b.Channel.Users.Count == 0 && b.Text == "Bob - Offline", "disconnect");
            // Disconnect while the connect is still under way.
            b.PacketThread.Socket_Connect();
            b.PacketThread.Socket_Disconnect();
            // No wait is needed here; the offline title is already set when the disconnect call
            // returns.
            Assert.Equal("Bob - Offline", b.Text);
            b.PacketThread.Socket_Connect();
            // Reconnecting brings Bob back to his home channel, Talk.
            App.WaitFor(() => a.Channel.Users.Count == 2, "reconnect");
        }

        [Fact]
        public void ChannelListsAndHeadersFollowLeavesAndRejoinsInEveryOrder()
        {
            frmProfile kim = Open("Kim", "Server=127.0.0.1\nHomeChannel=Hall\n");
            frmProfile lee = Open("Lee", "Server=127.0.0.1\nHomeChannel=Hall\n");
            frmProfile max = Open("Max", "Server=127.0.0.1\nHomeChannel=Hall\n");
            App.WaitFor(() => kim.Channel.Users.Count == 3, "all in the hall");
            List<frmProfile> room = new List<frmProfile>();
            // Default order (operators on top), then alphabetical ascending.
            foreach (int order in new int[] { 0, 6 })
            {
                // Each pass uses its own room, Room0 or Room6, so the second pass starts from an
                // empty channel.
                ProfileControl.Global.SetSetting("Interface", "OrderChannel", order);
                string channel = "Room" + order;
                // Lee goes first and holds ops; then users leave and come back in other orders.
                foreach (frmProfile p in new frmProfile[] { lee, kim, max, lee, kim, lee, max, kim })
                {
                    // room mirrors who should be in the channel. A profile already in it goes back
                    // to Hall, and any other profile joins.
                    bool leaving = room.Contains(p);
                    if (leaving) room.Remove(p); else room.Add(p);
                    p.PacketThread.AddQueue("/join " + (leaving ? "Hall" : channel));
                    // Both name lists are sorted before comparing, so this checks who is listed,
                    // not the display order that OrderChannel sets.
                    string[] names = room.Select(u => u.Profile.ProfileName).OrderBy(n => n).ToArray();
                    // Every member's list, header label and title must agree. For example, with
                    // Lee and Kim in Room0 the label reads " - Room0 - 2 Users - ".
                    App.WaitFor(() => room.All(u =>
                        ((ListView)u.Controls.Find("lvChannel", true)[0]).Items.Cast<ListViewItem>().Select(i => i.Name).OrderBy(n => n).SequenceEqual(names) &&
                        u.Controls.Find("lblChannel", true)[0].Text == " - " + channel + " - " + names.Length + " Users - " &&
                        u.Text.Contains(channel + " (" + names.Length + ")")), string.Join(", ", names) + " in " + channel);
                }
                // The sequence ends with Lee and Kim still in the room. Sending them back to Hall
                // is what lets Ida count four users there below.
                foreach (frmProfile p in room)
                    p.PacketThread.AddQueue("/join Hall");
                room.Clear();
            }

            // A role-playing client sees "character*account" names, shown by the perspective's
            // template; the shown name is kept as it is.
            frmProfile ida = Open("Ida", "Server=127.0.0.1\nHomeChannel=Hall\nProduct=D2DV\n");
            App.WaitFor(() => ida.Channel.Users.Count == 4, "Ida in the hall");
            Assert.Equal("*Kim", ida.Channel.GetUserByRealName("*Kim").Username);
            // The list item is both keyed and labelled by that same name.
            Assert.Equal("*Kim", ((ListView)ida.Controls.Find("lvChannel", true)[0]).Items["*Kim"].Text);
        }

        [Fact]
        public void RepeatedLinesAreKeptOutByTheSpamCheck()
        {
            frmProfile a = Open("Cat", "Server=127.0.0.1\nHomeChannel=Spam\n");
            frmProfile b = Open("Dan", "Server=127.0.0.1\nHomeChannel=Spam\n");
            App.WaitFor(() => a.Channel.Users.Count == 2, "both in the channel");
            string line = new string('x', 150);
            // Six identical 150-character lines are queued back to back, with no pause between
            // them.
            for (int i = 0; i < 6; i++)
                b.PacketThread.AddQueue(line);
            b.PacketThread.AddQueue("/me is done");
            // The sender's own view shows all six lines, so the filtering happens where the lines
            // are received.
            App.WaitFor(() => Regex.Matches(b.RichTextBox.Text, line).Count == 6, "all sent");
            // This gives any late lines time to arrive before Cat's copies are counted.
            Pause();
            int shown = Regex.Matches(a.RichTextBox.Text, line).Count;
            // The first line must get through, and at least half of the six must be held back.
            Assert.InRange(shown, 1, 3);
        }

        [Fact]
        public void FriendsListFollowsTheServersFriendCommandsAndLogons()
        {
            frmProfile a = Open("Fay", "Server=127.0.0.1\nHomeChannel=Pals\n");
            frmProfile b = Open("Gus", "Server=127.0.0.1\nHomeChannel=Pals\n");
            Open("Hal", "Server=127.0.0.1\nHomeChannel=Pals\n");
            App.WaitFor(() => a.Channel.Users.Count == 3, "all in the channel");
            // Abbreviated subcommands ("a", "p", "rem") behave like the full ones.
            a.PacketThread.AddQueue("/f add Gus");
            a.PacketThread.AddQueue("/f a Hal");
            App.WaitFor(() => a.Friends.Users.Count == 2, "friends added");
            Assert.Equal(" - 2 Friends - ", a.Controls.Find("lblFriends", true)[0].Text);
            Assert.True(a.Friends.GetUser("Gus").Online);
            Assert.Equal("STAR", a.Friends.GetUser("Gus").Product);
            Assert.Equal("Pals", a.Friends.GetUser("Gus").LocationName);

            a.PacketThread.AddQueue("/f p Hal");
            // With two friends, promote moves Hal to the top and demote moves him back to the end.
            App.WaitFor(() => a.Friends.Users[0].Username == "Hal", "promote");
            a.PacketThread.AddQueue("/f demote Hal");
            App.WaitFor(() => a.Friends.Users[1].Username == "Hal", "demote");
            a.PacketThread.AddQueue("/f rem Hal");
            App.WaitFor(() => a.Friends.Users.Count == 1, "remove");

            b.PacketThread.Socket_Disconnect();
            // A friend's online flag follows that friend's own disconnect and reconnect.
            App.WaitFor(() => !a.Friends.GetUser("Gus").Online, "friend offline");
            b.PacketThread.Socket_Connect();
            App.WaitFor(() => a.Friends.GetUser("Gus").Online, "friend online");

            a.PacketThread.Socket_Disconnect();
            // The profile's own disconnect clears the list right away, with no wait.
            Assert.Empty(a.Friends.Users);
            a.PacketThread.Socket_Connect();
            // The server resends the list at logon. It has one entry because Hal was removed.
            App.WaitFor(() => a.Friends.Users.Count == 1, "list at logon");
        }

        [Fact]
        public void AServerThatDoesNotAnswerShowsTheFailure()
        {
            frmProfile a = Open("Eve", "Server=127.0.0.2\n");
            App.WaitFor(() => a.RichTextBox.Text.Contains("Failed to connect"), "the failure");
            Assert.Equal(" - Offline - ", a.Controls.Find("lblChannel", true)[0].Text);
        }
    }
}
