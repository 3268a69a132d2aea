using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Telsalia.Interaction;
using Xunit;

namespace Telsalia.Tests
{
    [Collection("server")]
    public class CommandsTests
    {
        [Fact]
        public void ManagersKeepUsersCommandsAndFlags()
        {
            // Remove takes the selected flag; the assertions below expect only A to be left, so
            // row 0 of the flag lists later is A.
            string folder = App.Reset();
            using (frmFlagsManager flags = new frmFlagsManager())
            {
                flags.Show();
                foreach (string name in new string[] { "A", "Z" })
                {
                    App.Field<TextBox>(flags, "txtName").Text = name;
                    App.Field<Button>(flags, "btnAdd").PerformClick();
                }
                App.Field<Button>(flags, "btnRemove").PerformClick();
            }
            using (frmUserEntryManager users = new frmUserEntryManager())
            {
                users.Show();
                App.Field<Button>(users, "btnNew").PerformClick();
                App.Field<TextBox>(users, "txtName").Text = "ops";
                App.Field<ComboBox>(users, "cboType").SelectedItem = XmlEntryType.Group;
                App.Field<Button>(users, "btnSave").PerformClick();
                App.Field<Button>(users, "btnNew").PerformClick();
                App.Field<TextBox>(users, "txtName").Text = "Bea";
                App.Field<CheckedListBox>(users, "lstFlags").SetItemChecked(0, true);
                App.Field<Button>(users, "btnSave").PerformClick();
                // Bea joins ops before being renamed, so the rename must carry the membership: ops
                // is expected to list Bee.
                users.SetGroups(new List<string> { "ops" });
                App.Field<TextBox>(users, "txtName").Text = "Bee";
                App.Field<Button>(users, "btnSave").PerformClick();
            }
            using (frmCommandManager commands = new frmCommandManager())
            {
                commands.Show();
                App.Field<Button>(commands, "btnNew").PerformClick();
                App.Field<TextBox>(commands, "txtName").Text = "hello";
                App.Field<TextBox>(commands, "txtFunction").Text = "greet.hello";
                App.Field<TextBox>(commands, "txtAliases").Text = "Hello, hi";
                App.Field<CheckedListBox>(commands, "lstFlags").SetItemChecked(0, true);
                App.Field<TextBox>(commands, "txtArguments").Text = "text";
                App.Field<Button>(commands, "btnSave").PerformClick();
            }

            CommandControl.Reload();
            UserEntryControl.Reload();
            Assert.Equal("A", Assert.Single(CommandControl.FlagsList).Name);
            XmlCommand hello = Assert.Single(CommandControl.CommandList);
            // The aliases are expected trimmed and lower-cased: "Hello, hi" gives "hello" and
            // "hi".
            Assert.Equal(new string[] { "hello", "hi" }, hello.Aliases.ToArray());
            Assert.Equal("greet", hello.ScriptToCall);
            Assert.Equal("hello", hello.FunctionToCall);
            Assert.Equal(new string[] { "A" }, hello.Requires.Flags.ToArray());
            XmlEntry bee = UserEntryControl.GetEntry("Bee");
            Assert.Equal(new string[] { "A" }, bee.Has.Flags.ToArray());
            Assert.Equal(new string[] { "Bee" }, UserEntryControl.GetEntry("ops").Members.ToArray());
            // One edit each for the two saves and the group change, as each goes through Changed:
            // 2 + 1 = 3.
            Assert.Equal(3, bee.Edits.Count);

            using (frmSyntaxEditor syntax = new frmSyntaxEditor(null, hello))
                Assert.Equal("text", App.Field<ListView>(syntax, "lvArguments").Items[0].Text);

            string[] args = new string[] { "hello" };
            // The single argument is the last one, so it takes the rest of the line: "big wide
            // world" becomes one argument.
            Assert.Equal("expected 1 argument: hello <text>", CommandProcessor.CheckSyntax(hello, ref args));
            args = new string[] { "hello", "big", "wide", "world" };
            Assert.Null(CommandProcessor.CheckSyntax(hello, ref args));
            Assert.Equal(new string[] { "hello", "big wide world" }, args);
        }

        private static void Say(frmProfile profile, string text)
        {
            profile.PacketThread.AddQueue(text);
            // Lets the answering profile's spam check cool down between lines.
            for (int i = 0; i < 250; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Profile Ace answers in a Telsalia.Exe of its own, where its script compiles; Bee (who
        /// has the flag) and Cid (who has none) talk to it from here.
        /// </summary>
        [Fact]
        public void CommandsInChatAreAnsweredThroughTheScript()
        {
            string folder = App.Reset();
            // Ace runs Telsalia.exe from the test folder, so every built file is copied beside its
            // profile and scripts.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(frmMain).Assembly.Location)))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            App.WriteProfile("ace", "[General]\nLoadOnStart=1\n[Connection]\nServer=127.0.0.1\nUsername=Ace\nHomeChannel=Cmds\n");
            CommandControl.FlagsList.Add(new XmlFlag() { Name = "A" });
            XmlCommand hello = CommandControl.MakeCommand("hello");
            hello.Function = "greet.hello";
            hello.Aliases.Add("hello");
            hello.Requires.Flags.Add("A");
            hello.Arguments.Add("text");
            XmlCommand trigger = CommandControl.MakeCommand("trigger");
            trigger.Function = "greet.trigger";
            trigger.Aliases.Add("trigger");
            trigger.Requires.Check = XmlCmdCheckType.And;
            CommandControl.Save();
            UserEntryControl.MakeEntry("Bee", XmlEntryType.User, new string[] { "A" }, "test");
            // A nil entry, and one that matches everyone with a nil "has".
            UserEntryControl.MakeEntry("all", XmlEntryType.Client, new string[0], "test").Has = null;
            UserEntryControl.EntryList.Add(null);
            UserEntryControl.Save();
            Directory.CreateDirectory(Path.Combine(folder, "Scripts"));
            File.WriteAllText(Path.Combine(folder, "Scripts", "greet.fbs"), "// greet\n" +
                "public static string hello(ScriptEventArgs e) {\n" +
                "    string[] args = (string[])e.Data.Parameters[1];\n" +
                "    return \"Hello \" + args[1] + \", you have \" + Common.FormatListAsString(Common.GetUserEntry(e.Data.Source.User).Has.Flags);\n" +
                "}\n" +
                "public static string trigger(ScriptEventArgs e) { return \"The trigger is \" + Common.Trigger; }\n");

            ProcessStartInfo start = new ProcessStartInfo("mono", "Telsalia.exe") { WorkingDirectory = folder, UseShellExecute = false };
            // Lets Mono match file names without regard to case or slash style.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process ace = Process.Start(start))
            {
                App.Reset();
                frmMain main = new frmMain(new string[0]);
                Program.MainForm = main;
                main.Show();
                try
                {
                    frmProfile bee = ConnectionTests.Open(main, "Bee", "Server=127.0.0.1\nHomeChannel=Cmds\n");
                    frmProfile cid = ConnectionTests.Open(main, "Cid", "Server=127.0.0.1\nHomeChannel=Cmds\n");
                    // Three users: Ace, Bee and Cid.
                    App.WaitFor(() => bee.Channel.GetUserByRealName("Ace") != null && bee.Channel.Users.Count == 3, "Ace in the channel");

                    Say(bee, "!hello world");
                    App.WaitFor(() => bee.RichTextBox.Text.Contains("<Ace> Hello world, you have A"), "the answer");
                    Say(bee, "/w Ace !hello secret");
                    App.WaitFor(() => bee.RichTextBox.Text.Contains("Ace whispers: Hello secret, you have A"), "the whispered answer");
                    Say(cid, "!hello nobody");
                    Say(bee, "!hello");
                    App.WaitFor(() => bee.RichTextBox.Text.Contains("<Ace> Syntax error with command 'hello': expected 1 argument: hello <text>"), "the syntax error");
                    // Checked only after Bee's later line is answered, so Ace has had its turn
                    // with Cid's line, which it must leave unanswered because Cid lacks flag A.
                    Assert.DoesNotContain("Hello nobody", bee.RichTextBox.Text);
                    // Each of these other ways of addressing Ace is expected to get an answer, as
                    // the loop below checks.
                    Say(bee, "!!hello two");
                    Say(bee, "Ace: hello three");
                    Say(bee, "bots, hello four");
                    Say(bee, "!nosuch;  ; hello five");
                    Say(bee, "?trigger");
                    App.WaitFor(() => bee.RichTextBox.Text.Contains("<Ace> The trigger is !"), "the trigger");
                    foreach (string answer in new string[] { "two", "three", "four", "five" })
                        Assert.Contains("<Ace> Hello " + answer + ", you have A", bee.RichTextBox.Text);
                    // A whisper from outside Ace's channel.
                    Say(bee, "/join Elsewhere");
                    Say(bee, "/w Ace !hello outside");
                    App.WaitFor(() => bee.RichTextBox.Text.Contains("Ace whispers: Hello outside, you have A"), "the answer outside the channel");

                    // Typed in Bee's window, a piece naming Cid is handed to Cid once.
                    Telsalia.Profiles.ProfileControl.Global.SetSetting("Interaction", "CommandsCrossProfile", true);
                    Assert.False(CommandProcessor.ProcessCommand(new CommandSource(CommandSourcePlace.InBot, bee.Channel.You, bee.Profile), "/cid"));
                }
                finally
                {
                    // Ace runs in another process and would outlive the test if not killed.
                    ace.Kill();
                    main.Close();
                    main.Dispose();
                }
            }
        }
    }
}
