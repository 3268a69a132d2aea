using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Telsalia;
using Telsalia.Interaction;
using Telsalia.Profiles;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telsalia.Tests
{
    /// <summary>
    /// Gives each test a fresh application folder and the program's stores read from it.
    /// </summary>
    static class App
    {
        public static string Reset()
        {
            string folder = Path.Combine(Path.GetTempPath(), "telsalia-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Program.ApplicationFolder = folder;
            CommandControl.Initialize();
            UserEntryControl.Initialize();
            ProfileControl.Initialize();
            return folder;
        }

        public static void WriteProfile(string name, string text)
        {
            File.WriteAllText(Path.Combine(Program.ApplicationFolder, name + ".fbp"), text);
        }

        /// <summary>
        /// A window's control, by the name of its field.
        /// </summary>
        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Runs the window messages until the condition holds; fails after ten seconds.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 10000)
                    throw new TimeoutException("Timed out waiting for " + what);
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }
    }

    /// <summary>
    /// A test with a fresh application folder and the main window shown.
    /// </summary>
    public abstract class WithMainWindow : IDisposable
    {
        protected readonly frmMain m_Main;

        protected WithMainWindow()
        {
            App.Reset();
            m_Main = new frmMain(new string[0]);
            Program.MainForm = m_Main;
            m_Main.Show();
        }

        public void Dispose()
        {
            m_Main.Close();
            m_Main.Dispose();
        }
    }
}
