using System;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Profiles;

namespace Telsalia
{
    /// <summary>
    /// File > Open Profile: lists the profiles that are not open, to open or edit one.
    /// </summary>
    public class frmOpenProfile : Form
    {
        private ListBox lstProfiles;
        private Button btnOpen;
        private Button btnEdit;
        private Button btnCancel;

        public frmOpenProfile()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lstProfiles = new ListBox();
            this.btnOpen = new Button();
            this.btnEdit = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lstProfiles
            // 
            this.lstProfiles.IntegralHeight = false;
            this.lstProfiles.Location = new Point(12, 12);
            this.lstProfiles.Name = "lstProfiles";
            this.lstProfiles.Size = new Size(200, 220);
            this.lstProfiles.DoubleClick += new EventHandler(this.btnOpen_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new Point(222, 12);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new Size(80, 26);
            this.btnOpen.Text = "&Open";
            this.btnOpen.Click += new EventHandler(this.btnOpen_Click);
            // 
            // btnEdit
            // 
            this.btnEdit.Location = new Point(222, 44);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(80, 26);
            this.btnEdit.Text = "&Edit...";
            this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(222, 206);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 26);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // frmOpenProfile
            // 
            this.AcceptButton = this.btnOpen;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(314, 244);
            this.Controls.Add(this.lstProfiles);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnEdit);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOpenProfile";
            this.Text = "Open Profile";
            this.Activated += new EventHandler(this.frmOpenProfile_Activated);
            this.Load += new EventHandler(this.frmOpenProfile_Activated);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs on Load and on every activation, because profiles may have opened or closed while
        /// this window was away. It lists only profiles whose Open is false.
        /// </summary>
        private void frmOpenProfile_Activated(object sender, EventArgs e)
        {
            // The selection is kept by name across the refill. If that profile has since opened,
            // the first entry is selected instead; an empty list selects nothing.
            object selected = lstProfiles.SelectedItem;
            lstProfiles.Items.Clear();
            foreach (Profile profile in ProfileControl.Profiles)
                if (!profile.Open)
                    lstProfiles.Items.Add(profile.ProfileName);
            lstProfiles.SelectedItem = selected;
            if (lstProfiles.SelectedIndex < 0 && lstProfiles.Items.Count > 0)
                lstProfiles.SelectedIndex = 0;
        }

        /// <summary>
        /// Double-clicking the list and pressing Enter also land here.
        /// </summary>
        private void btnOpen_Click(object sender, EventArgs e)
        {
            if (lstProfiles.SelectedItem == null)
                return;
            // The name is read before Close, so the list is not used after the window closes.
            string name = (string)lstProfiles.SelectedItem;
            Close();
            Program.MainForm.OpenProfile(name);
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            // Editing leaves this window open.
            if (lstProfiles.SelectedItem != null)
                Program.MainForm.EditProfile(ProfileControl.GetProfile((string)lstProfiles.SelectedItem));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
