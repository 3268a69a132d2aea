using System.Drawing;
using System.IO;
using Telsalia.IO;
using Telsalia.Profiles;
using Xunit;

namespace Telsalia.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ProfileFallsBackToGlobalAndWrittenValuesReadBack()
        {
            App.Reset();
            // The profile has no value of its own for these keys, so it falls back to the global
            // ones.
            ProfileControl.Global.SetSetting("Commands", "Trigger", ".");
            ProfileControl.Global.SetSetting("Interface", "RTBMaxChars", false);
            Profile profile = ProfileControl.MakeProfile("alpha");
            profile.SetSetting("General", "State", 3);
            // Saving writes alpha.fbp into the application folder.
            profile.SaveSettings();

            Assert.True(File.Exists(Path.Combine(Program.ApplicationFolder, "alpha.fbp")));
            Assert.Equal(".", profile.GetSetting("Commands", "Trigger").ToString("!"));
            Assert.False(profile.GetSetting("Interface", "RTBMaxChars").ToBoolean(true));
            // Reading through a new INIControl checks the file, not the in-memory copy.
            Assert.Equal(3, new INIControl(profile.IniParser.Path, null).GetSetting("General", "State").ToInteger(0));
            // A missing key gives null, not an empty string.
            Assert.Null(profile.GetSetting("General", "Missing").ToString());
            // Text that is not a number falls back to the given default, here 7.
            Assert.Equal(7, new Setting("x", null).ToInteger(7));
            // "1" reads as true.
            Assert.True(new Setting("1", null).ToBoolean(false));
        }

        [Fact]
        public void FontColorStyleRoundTripsThroughTheSettingsFile()
        {
            App.Reset();
            FCSSetting style = new FCSSetting("Courier New", FontStyle.Bold | FontStyle.Italic, Color.FromArgb(10, 20, 30), Color.Empty, FCSStyle.Custom, " <%t, %t> ");
            ProfileControl.Global.SetSetting("FontColorStyle", "Chatroom_Talk_UserName", style);
            ProfileControl.Global.SaveSettings();

            FCSSetting read = new INIControl(ProfileControl.Global.IniParser.Path, null).GetSetting("FontColorStyle", "Chatroom_Talk_UserName").ToFCSSetting(null);
            Assert.Equal("Courier New", read.FontFamily);
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, read.FontStyle);
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), read.ColorFore.ToArgb());
            // An empty colour comes back empty, not as black.
            Assert.True(read.ColorBack.IsEmpty);
            Assert.Equal(FCSStyle.Custom, read.StyleType);
            Assert.Equal(" <%t, %t> ", read.StyleCustom);
            // A style written with ToString reads back with FromString.
            Assert.Equal(Color.Gold, FCSSetting.FromString(new FCSSetting(null, FontStyle.Regular, Color.Gold, Color.Black, FCSStyle.Default, null).ToString()).ColorFore);
            // Text that is not a style gives null.
            Assert.Null(new Setting("not a style", null).ToFCSSetting(null));
        }
    }
}
