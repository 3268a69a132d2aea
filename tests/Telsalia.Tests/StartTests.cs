using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Telsalia.Interaction;
using Telsalia.Scripting;
using Xunit;

namespace Telsalia.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartUpSettingsShapeTheMainWindow()
        {
            App.Reset();
            // The Location and WindowStyle checks below come from this profile, so change them
            // together.
            App.WriteProfile("global", "[StartUp]\nPositionChoice=1\nPositionL=40\nPositionT=50\nPositionW=640\nPositionH=480\nStyleChoice=2\n");
            using (frmMain main = new frmMain(new string[] { "-SHOWPACKETS" }))
            {
                Program.MainForm = main;
                main.Show();
                Assert.Equal("Telsalia 1.0 by Alex Doe and Sam Roe", main.Text);
                Assert.Equal(new System.Drawing.Point(40, 50), main.Location);
                Assert.Equal(2, main.WindowStyle);
                Assert.False(main.IsMdiContainer);
                // ShowPackets comes only from the -SHOWPACKETS argument passed above.
                Assert.True(main.ShowPackets);
                // The test never creates this folder, so starting the main window must.
                Assert.True(Directory.Exists(Path.Combine(Program.ApplicationFolder, "Scripts")));
                main.Close();
            }
        }

        /// <summary>
        /// Scripts see Telsalia's types only when Telsalia.exe is the running program, so this
        /// runs it from a copy of the build in a folder of its own.
        /// </summary>
        [Fact]
        public void ScriptsCompileAtStartAndTheirOnloadRuns()
        {
            string folder = App.Reset();
            // Copy every file of the build so Telsalia.exe and its dependencies load from the new
            // folder.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(typeof(frmMain).Assembly.Location)))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            Directory.CreateDirectory(Path.Combine(folder, "Scripts"));
            // The log checks rely on this header: its first line names the script and its third
            // gives the version.
            File.WriteAllText(Path.Combine(folder, "Scripts", "greet.fbs"), "// Greeter\n// C#\n// v1.5\n// Sam Roe\n" +
                "public static void onload(ScriptEventArgs e) { System.IO.File.WriteAllText(\"loaded.txt\", " +
                "Common.FormatListAsString(new List<string> { \"a\", \"b\", \"c\" }) + \" \" + Common.Trigger); }\n");
            File.WriteAllText(Path.Combine(folder, "Scripts", "sample.fbs"), "public static int f(ScriptEventArgs e) { return 1; }\n");
            // The undefined name "nothing" should make the compiler report error CS0103 in the
            // log.
            File.WriteAllText(Path.Combine(folder, "Scripts", "broken.fbs"), "// Broken\npublic static int f(ScriptEventArgs e) { return nothing; }\n");

            // UseShellExecute must be false for the environment variables below to reach the
            // process.
            ProcessStartInfo start = new ProcessStartInfo("mono", "Telsalia.exe") { WorkingDirectory = folder, UseShellExecute = false };
            // This makes Mono match file paths without regard to case.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            string log = "";
            using (Process telsalia = Process.Start(start))
            {
                try
                {
                    // Read while the program runs: killed, it may leave the log half written.
                    App.WaitFor(() => (log = ReadLog(folder)).Contains("greeter.onload()returned void."), "onload");
                }
                finally
                {
                    // Kill in finally so the process never outlives a failed or timed-out wait.
                    telsalia.Kill();
                }
            }
            // onload writes the formatted list, a space and the trigger, which is expected to be
            // "!".
            Assert.Equal("a, b, and c !", File.ReadAllText(Path.Combine(folder, "loaded.txt")));
            Assert.Contains("Greeter compiled successfully.", log);
            Assert.Contains("Version: 1.5", log);
            Assert.Contains("Broken failed to compile.", log);
            // With no header, the file's name less its extension names the script.
            Assert.Contains("sample compiled successfully.", log);
            Assert.Contains("Error CS0103", log);
        }

        private static string ReadLog(string folder)
        {
            try
            {
                // Until the log exists this throws, and the empty result keeps the wait polling.
                return File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "Logs", "Script Output"))[0]);
            }
            catch (System.Exception)
            {
                return "";
            }
        }
    }
}
