using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Telsalia.Interface;
using Telsalia.Interface.Conversations;
using Telsalia.IO;
using Telsalia.Profiles;
using Xunit;

namespace Telsalia.Tests
{
    public class InterfaceTests
    {
        /// <summary>
        /// This selects the first occurrence and leaves it selected, so a later SelectionFont read
        /// applies to the same text. It throws if the text is absent, because IndexOf gives -1.
        /// </summary>
        private static Color ColorAt(RichTextBox box, string text)
        {
            box.Select(box.Text.IndexOf(text), text.Length);
            return box.SelectionColor;
        }

        [Fact]
        public void ChatViewRedrawsInNewStylesHidesHiddenOnesAndTheLogViewerShowsTheDay()
        {
            string folder = App.Reset();
            using (Form form = new Form())
            {
                RichTextBoxEx chat = new RichTextBoxEx();
                form.Controls.Add(chat);
                form.Show();
                // The name "prof" is the one the log viewer selects below to find today's log.
                chat.Initialize("prof");
                chat.AddTextNodes(FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_UserName, "bob"), FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_NormalText, "hi there"));
                chat.AddTextNodes(new TextNode(FCSObjects.Chatroom_Information_Info, "info line"));
                Assert.Contains("<bob> hi there", chat.Text);
                Assert.Equal(Color.Yellow.ToArgb(), ColorAt(chat, "<bob>").ToArgb());

                // %t is replaced by the node's text: "bob" becomes "[bob] ".
                ProfileControl.Global.SetSetting("FontColorStyle", "Chatroom_Talk_UserName", new FCSSetting(null, FontStyle.Bold, Color.Red, Color.Black, FCSStyle.Custom, "[%t] "));
                ProfileControl.Global.SetSetting("FontColorStyle", "Chatroom_Information_Info", new FCSSetting(null, FontStyle.Regular, Color.Red, Color.Black, FCSStyle.Hidden, null));
                // Lines already shown are redrawn under the new styles, and lines with a hidden
                // style disappear.
                chat.RefreshText();
                Assert.Contains("[bob] hi there", chat.Text);
                Assert.Equal(Color.Red.ToArgb(), ColorAt(chat, "[bob]").ToArgb());
                Assert.True(chat.SelectionFont.Bold);
                Assert.DoesNotContain("info line", chat.Text);
                chat.AddTextNodes(new TextNode(FCSObjects.Chatroom_Information_Error, "plain"));
                // Bold stays on the user-name text. Neither the message after it nor a later line
                // inherits it.
                ColorAt(chat, "hi there");
                Assert.False(chat.SelectionFont.Bold);
                ColorAt(chat, "plain");
                Assert.False(chat.SelectionFont.Bold);

                // Both ways of building a node leave nothing in the view for a hidden style.
                // GetTextNode gives null for one, as the settings test asserts.
                chat.AddTextNodes(new TextNode(FCSObjects.Chatroom_Information_Info, "hidden now"));
                chat.AddTextNodes(FCSControl.GetTextNode(FCSObjects.Chatroom_Information_Info, "hidden too"));
                Assert.DoesNotContain("hidden", chat.Text);

                // A clicked link goes to the desktop's opener, here one that notes what it is given.
                string opened = Path.Combine(folder, "opened");
                // This shell opener appends each argument it receives as a line to the file
                // "opened".
                File.WriteAllText(Path.Combine(folder, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + opened + "\n");
                // The opener must be executable, and must exist, before the first click.
                System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(folder, "xdg-open")).WaitForExit();
                string path = Environment.GetEnvironmentVariable("PATH");
                // Putting the folder first in PATH makes this opener found before any system one.
                // ':' is the Unix separator.
                Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
                string[] links = new string[] { "http://telsalia.example/page", "http://telsalia.example/other" };
                for (int i = 0; i < links.Length; i++)
                {
                    // OnLinkClicked is not public, so it is raised through reflection.
                    typeof(RichTextBoxEx).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chat, new object[] { new LinkClickedEventArgs(links[i]) });
                    // The opener may run after the call returns, so this waits for i + 1 lines
                    // each time. That keeps the two links in click order. i is captured by the
                    // lambda, but the wait ends within the same iteration.
                    App.WaitFor(() => File.Exists(opened) && File.ReadAllLines(opened).Length == i + 1, "link " + i + " opened");
                }
                // PATH is restored so later code finds the usual opener again.
                Environment.SetEnvironmentVariable("PATH", path);
                Assert.Equal(links, File.ReadAllLines(opened));
                // This is called before the log viewer below reads the day's log.
                chat.Closing();
            }

            using (frmLogViewer viewer = new frmLogViewer())
            {
                viewer.Show();
                App.Field<ListBox>(viewer, "lstProfiles").SelectedItem = "prof";
                // Days are listed as yyyy-MM-dd, and the line was written today.
                App.Field<ListBox>(viewer, "lstDays").SelectedItem = DateTime.Today.ToString("yyyy-MM-dd");
                string shown = App.Field<RichTextBoxEx>(viewer, "rtbLog").Text;
                Assert.Contains(DateTime.Today.ToLongDateString(), shown);
                Assert.Contains("[bob] hi there", shown);
            }
        }

        [Fact]
        public void GlobalSettingsAreSavedAndReadByTheChannel()
        {
            App.Reset();
            using (frmMain main = new frmMain(new string[0]))
            {
                Program.MainForm = main;
                using (frmGlobalConfiguration config = new frmGlobalConfiguration())
                {
                    config.Show();
                    TabControl tabs = App.Field<TabControl>(config, "tabs");
                    // Controls on the second tab are found by caption or item text, not by field.
                    foreach (Control control in tabs.TabPages[1].Controls)
                    {
                        if (control is CheckBox && control.Text == "Show joins and leaves")
                            ((CheckBox)control).Checked = false;
                        if (control is ComboBox && ((ComboBox)control).Items.Contains("Join order"))
                            ((ComboBox)control).SelectedIndex = 1;
                    }
                    ListBox styles = App.Field<ListBox>(config, "lstStyles");
                    // The type and colour boxes edit whichever style is selected at that moment.
                    // Each change therefore lands on the style just picked, as the saved values
                    // below show.
                    styles.SelectedItem = FCSObjects.Chatroom_Talk_EmotedName;
                    App.Field<ComboBox>(config, "cboStyleType").SelectedItem = FCSStyle.Hidden;
                    styles.SelectedItem = FCSObjects.Chatroom_Talk_UserName;
                    App.Field<ColorComboBox>(config, "cboColor").SelectedColor = Color.Lime;
                    styles.SelectedItem = FCSObjects.Chatroom_Talk_NormalText;
                    App.Field<ColorComboBox>(config, "cboColor").SelectedColor = Color.Gray;
                    App.Field<Button>(config, "btnSave").PerformClick();
                }
            }
            // A fresh INIControl reads what reached the file, not the values held in memory.
            INIControl saved = new INIControl(ProfileControl.Global.IniParser.Path, null);
            Assert.False(saved.GetSetting("Interface", "ShowJoinLeaveMessages").ToBoolean(true));
            Assert.Equal(1, saved.GetSetting("Interface", "OrderChannel").ToInteger(0));
            Assert.Equal(FCSStyle.Hidden, saved.GetSetting("FontColorStyle", "Chatroom_Talk_EmotedName").ToFCSSetting(null).StyleType);
            Assert.Equal(Color.Lime, saved.GetSetting("FontColorStyle", "Chatroom_Talk_UserName").ToFCSSetting(null).ColorFore);
            Assert.Equal(Color.Gray, saved.GetSetting("FontColorStyle", "Chatroom_Talk_NormalText").ToFCSSetting(null).ColorFore);
            Assert.Null(FCSControl.GetTextNode(FCSObjects.Chatroom_Talk_EmotedName, "x"));
        }

        [Fact]
        public void TabsFollowTheProfileWindowsAndTheTrayAndPositionKeepTheBounds()
        {
            App.Reset();
            App.WriteProfile("global", "[StartUp]\nStyleChoice=1\nPositionChoice=1\nPositionL=30\nPositionT=40\n");
            App.WriteProfile("one", "[Connection]\nServer=127.0.0.2\n");
            App.WriteProfile("second-window-with-a-long-name", "[Connection]\nServer=127.0.0.2\n");
            ProfileControl.Initialize();
            using (frmMain main = new frmMain(new string[0]))
            {
                Program.MainForm = main;
                main.Show();
                MdiTabStrip tabs = App.Field<MdiTabStrip>(main, "tabs");
                Assert.True(tabs.Visible);
                main.OpenProfile("one");
                main.OpenProfile("second-window-with-a-long-name");
                // The most recently opened window's tab becomes the selected one.
                App.WaitFor(() => tabs.Items.Count == 2, "two tabs");
                Assert.Same(frmProfile.GetForm("second-window-with-a-long-name"), tabs.SelectedTab.Form);
                tabs.Items[0].PerformClick();
                App.WaitFor(() => main.ActiveMdiChild == frmProfile.GetForm("one"), "the first window active");
                Assert.Same(tabs.Items[0], tabs.SelectedTab);
                frmProfile.GetForm("one").Close();
                App.WaitFor(() => tabs.Items.Count == 1, "the closed window's tab gone");

                main.Size = new Size(700, 500);
                // Setting Size in code does not raise resize-end, so it is raised by hand.
                typeof(Form).GetMethod("OnResizeEnd", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { EventArgs.Empty });
                Assert.True(main.Text.Length > 63, main.Text);
                App.Field<ToolStripMenuItem>(main, "mnuToolsMinimize").PerformClick();
                // Minimizing to the tray hides the window. Restoring shows it again at the same
                // size.
                Assert.False(main.Visible);
                App.Field<ToolStripMenuItem>(main, "mnuNotifyRestore").PerformClick();
                Assert.True(main.Visible);
                Assert.Equal(new Size(700, 500), main.Size);
                main.Close();
            }
            // Settings are re-read so the new main window takes the saved position. Left and top
            // come from PositionL/PositionT and the size from the last window.
            ProfileControl.Initialize();
            using (frmMain main = new frmMain(new string[0]))
            {
                Assert.Equal(new Rectangle(30, 40, 700, 500), main.Bounds);
            }
        }
    }
}
