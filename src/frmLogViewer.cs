using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Telsalia.Interface.Conversations;

namespace Telsalia
{
    /// <summary>
    /// File > View Logs: the saved conversations (Logs\profile\yyyy-MM-dd.fbf), by profile and
    /// day.
    /// </summary>
    public class frmLogViewer : Form
    {
        private ListBox lstProfiles;
        private ListBox lstDays;
        private RichTextBoxEx rtbLog;

        public frmLogViewer()
        {
            InitializeComponent();
            // With no Logs folder the list stays empty.
            string logs = Program.ApplicationFolder + @"\Logs";
            if (Directory.Exists(logs))
                foreach (DirectoryInfo folder in new DirectoryInfo(logs).GetDirectories())
                    lstProfiles.Items.Add(folder.Name);
        }

        private void InitializeComponent()
        {
            this.lstProfiles = new ListBox();
            this.lstDays = new ListBox();
            this.rtbLog = new RichTextBoxEx();
            this.SuspendLayout();
            // 
            // lstProfiles
            // 
            this.lstProfiles.IntegralHeight = false;
            this.lstProfiles.Location = new Point(12, 12);
            this.lstProfiles.Name = "lstProfiles";
            this.lstProfiles.Size = new Size(150, 200);
            this.lstProfiles.Sorted = true;
            this.lstProfiles.SelectedIndexChanged += new EventHandler(this.lstProfiles_SelectedIndexChanged);
            // 
            // lstDays
            // 
            this.lstDays.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.lstDays.IntegralHeight = false;
            this.lstDays.Location = new Point(12, 218);
            this.lstDays.Name = "lstDays";
            this.lstDays.Size = new Size(150, 230);
            this.lstDays.Sorted = true;
            this.lstDays.SelectedIndexChanged += new EventHandler(this.lstDays_SelectedIndexChanged);
            // 
            // rtbLog
            // 
            this.rtbLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rtbLog.BackColor = Color.Black;
            this.rtbLog.ForeColor = Color.White;
            this.rtbLog.Location = new Point(172, 12);
            this.rtbLog.Name = "rtbLog";
            this.rtbLog.ReadOnly = true;
            this.rtbLog.Size = new Size(600, 436);
            this.rtbLog.Text = "";
            // 
            // frmLogViewer
            // 
            this.ClientSize = new Size(784, 460);
            this.Controls.Add(this.lstProfiles);
            this.Controls.Add(this.lstDays);
            this.Controls.Add(this.rtbLog);
            this.Name = "frmLogViewer";
            this.Text = "View Logs";
            this.ResumeLayout(false);
        }

        private string ProfileFolder
        {
            // Used only after lstProfiles has been checked for a selection.
            get { return Program.ApplicationFolder + @"\Logs\" + (string)lstProfiles.SelectedItem; }
        }

        private void lstProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            lstDays.Items.Clear();
            if (lstProfiles.SelectedItem == null)
                return;
            // Day names are file names without .fbf. Because they are yyyy-MM-dd, the sorted list
            // is in date order.
            foreach (FileInfo file in new DirectoryInfo(ProfileFolder).GetFiles("*.fbf"))
                lstDays.Items.Add(Path.GetFileNameWithoutExtension(file.Name));
        }

        private void lstDays_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstDays.SelectedItem == null)
                return;
            XmlConversation conversation = ConversationControl.GetConversation(ProfileFolder + @"\" + (string)lstDays.SelectedItem + ".fbf");
            // If the file gives no conversation, the previous log stays shown.
            if (conversation != null)
                rtbLog.SetConversation(conversation);
        }
    }
}
