using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Telsalia.Tests")]

namespace Telsalia
{
    public static class Program
    {
        private static frmMain m_MainForm;
        private static string m_ApplicationFolder = Application.StartupPath;

        /// <summary>
        /// The running main window.
        /// </summary>
        public static frmMain MainForm
        {
            get { return m_MainForm; }
            internal set { m_MainForm = value; }
        }

        /// <summary>
        /// The folder that holds the profiles, the global settings, commands.fbx, users.fbx,
        /// Logs and Scripts: the folder the program runs from.
        /// </summary>
        public static string ApplicationFolder
        {
            get { return m_ApplicationFolder; }
            set { m_ApplicationFolder = value; }
        }

        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            m_MainForm = new frmMain(args);
            Application.Run(m_MainForm);
        }
    }
}
