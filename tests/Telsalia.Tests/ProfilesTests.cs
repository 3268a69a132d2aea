using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Telsalia.Profiles;
using Xunit;

namespace Telsalia.Tests
{
    public class ProfilesTests
    {
        [Fact]
        public void ConfigurationSavesRenamesAndOffersTheCDKeys()
        {
            string folder = App.Reset();
            using (frmCDKeyManager keys = new frmCDKeyManager())
            {
                keys.Show();
                // Keys are offered later in the order they were added.
                foreach (string key in new string[] { "AAAA-BBBB", "CCCC-DDDD" })
                {
                    App.Field<TextBox>(keys, "txtKey").Text = key;
                    App.Field<Button>(keys, "btnAdd").PerformClick();
                }
            }
            Profile alpha = ProfileControl.MakeProfile("alpha");
            ProfileControl.Initialize();

            using (frmProfileConfiguration config = new frmProfileConfiguration())
            {
                config.Show();
                // Looking up "ALPHA" finds "alpha", so profile names match regardless of case.
                config.EditProfile(ProfileControl.GetProfile("ALPHA"));
                ComboBox cdKey = App.Field<ComboBox>(config, "cboCDKey");
                Assert.Equal(new object[] { "AAAA-BBBB", "CCCC-DDDD" }, new System.Collections.ArrayList(cdKey.Items).ToArray());
                cdKey.Text = "CCCC-DDDD";
                App.Field<TextBox>(config, "txtServer").Text = "127.0.0.1";
                // Each CRLF-separated line becomes its own QuickChannels entry.
                App.Field<TextBox>(config, "txtQuickChannels").Text = "Op Room\r\nClan Home";
                // The index is not the stored value: index 1 is saved as State 3.
                App.Field<ComboBox>(config, "cboState").SelectedIndex = 1;
                App.Field<CheckBox>(config, "chkLoadOnStart").Checked = true;
                // Saving under a new name writes beta and removes alpha.fbp.
                App.Field<TextBox>(config, "txtName").Text = "beta";
                App.Field<Button>(config, "btnSave").PerformClick();
            }

            Assert.False(File.Exists(Path.Combine(folder, "alpha.fbp")));
            ProfileControl.Initialize();
            Profile beta = ProfileControl.GetProfile("beta");
            Assert.Equal("CCCC-DDDD", beta.GetSetting("Connection", "CDKey").ToString());
            Assert.Equal("127.0.0.1", beta.GetSetting("Connection", "Server").ToString());
            Assert.Equal(3, beta.GetSetting("General", "State").ToInteger(0));
            Assert.Equal(new string[] { "Op Room", "Clan Home" }, beta.GetSettingStringList("QuickChannels", "Channel").ToArray());

            beta.Delete();
            Assert.Null(ProfileControl.GetProfile("beta"));
            // The global settings are not counted among the profiles, so the list is empty once
            // beta is gone.
            Assert.Empty(ProfileControl.Profiles);
        }

        [Fact]
        public void ProfilesMarkedToOpenAtStartOpenAndHiddenOnesComeBackFromTheToolsMenu()
        {
            App.Reset();
            App.WriteProfile("shown", "[General]\nLoadOnStart=1\n[Connection]\nServer=127.0.0.2\n");
            // State=3 makes the profile open at start but stay hidden.
            App.WriteProfile("hidden", "[General]\nLoadOnStart=1\nState=3\n[Connection]\nServer=127.0.0.2\n");
            App.WriteProfile("closed", "[Connection]\nServer=127.0.0.2\n");
            ProfileControl.Initialize();
            using (frmMain main = new frmMain(new string[0]))
            {
                Program.MainForm = main;
                main.Show();
                // Open already, as after a command-line import, they are not opened again.
                ProfileControl.LoadOnTelsaliaStart(main);
                Assert.Single(main.MdiChildren, f => f.Text.StartsWith("shown - "));
                Assert.True(frmProfile.GetForm("shown").Visible);
                frmProfile hidden = frmProfile.GetForm("hidden");
                Assert.False(hidden.Visible);
                Assert.False(ProfileControl.GetProfile("closed").Open);

                ToolStripMenuItem unhide = App.Field<ToolStripMenuItem>(main, "mnuToolsUnhide");
                // Entry 1 is the hidden profile. Once it is shown, its entry goes away, leaving a
                // single item.
                unhide.DropDownItems[1].PerformClick();
                Assert.True(hidden.Visible);
                Assert.Single(unhide.DropDownItems);
                main.Close();
            }
        }
    }
}
