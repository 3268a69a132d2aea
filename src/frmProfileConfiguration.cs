using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Interface;
using Telsalia.Profiles;

namespace Telsalia
{
    /// <summary>
    /// File > New Profile and File > Configure Profiles: lists the profiles and edits the chosen
    /// one's settings.
    /// </summary>
    public class frmProfileConfiguration : Form
    {
        /// <summary>
        /// These are the choices offered. The box still takes free text, which is saved trimmed and
        /// upper-cased.
        /// </summary>
        private static readonly string[] Products = new string[] { "STAR", "SEXP", "W2BN", "D2DV", "D2XP", "WAR3", "W3XP", "DRTL", "CHAT" };

        private ListBox lstProfiles;
        private Panel pnlSettings;
        private TextBox txtName;
        private TextBox txtServer;
        private TextBox txtUsername;
        private TextBox txtPassword;
        private ComboBox cboProduct;
        private ComboBox cboCDKey;
        private TextBox txtHomeChannel;
        private TextBox txtNamespace;
        private TextBox txtTrigger;
        private ComboBox cboState;
        private CheckBox chkLoadOnStart;
        private TextBox txtQuickChannels;
        private CheckBox chkProxyUse;
        private ComboBox cboProxyProtocol;
        private TextBox txtProxyServer;
        private TextBox txtProxyPort;
        private Button btnNew;
        private Button btnSave;
        private Button btnDelete;
        private Button btnImport;
        private Button btnExport;
        private Button btnClose;

        public frmProfileConfiguration()
        {
            InitializeComponent();
            LoadProfiles(null);
        }

        private void InitializeComponent()
        {
            this.lstProfiles = new ListBox();
            this.pnlSettings = new Panel();
            FormRows rows = new FormRows(this.pnlSettings, 0, 0);
            this.txtName = rows.Add("Name:", new TextBox());
            this.txtServer = rows.Add("Server:", new TextBox());
            this.txtUsername = rows.Add("Username:", new TextBox());
            this.txtPassword = rows.Add("Password:", new TextBox() { UseSystemPasswordChar = true });
            this.cboProduct = rows.Add("Product:", new ComboBox());
            this.cboCDKey = rows.Add("CD key:", new ComboBox());
            this.txtHomeChannel = rows.Add("Home channel:", new TextBox());
            this.txtNamespace = rows.Add("Namespace:", new TextBox());
            this.txtTrigger = rows.Add("Command trigger:", new TextBox());
            this.cboState = rows.Add("Window:", new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList });
            this.chkLoadOnStart = rows.Add("", new CheckBox() { Text = "Open this profile when Telsalia starts" });
            this.txtQuickChannels = rows.Add("Quick channels:", new TextBox() { Multiline = true, Height = 60 });
            this.chkProxyUse = rows.Add("", new CheckBox() { Text = "Connect through a proxy" });
            this.cboProxyProtocol = rows.Add("Proxy protocol:", new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList });
            this.txtProxyServer = rows.Add("Proxy server:", new TextBox());
            this.txtProxyPort = rows.Add("Proxy port:", new TextBox());
            FormRows buttons = new FormRows(this, 172, rows.Top + 12);
            this.btnNew = buttons.AddButton(this, "&New", 0, new EventHandler(this.btnNew_Click));
            this.btnSave = buttons.AddButton(this, "&Save", 1, new EventHandler(this.btnSave_Click));
            this.btnDelete = buttons.AddButton(this, "&Delete", 2, new EventHandler(this.btnDelete_Click));
            this.btnImport = buttons.AddButton(this, "&Import...", 3, new EventHandler(this.btnImport_Click));
            this.btnExport = buttons.AddButton(this, "E&xport...", 4, new EventHandler(this.btnExport_Click));
            this.btnClose = buttons.AddButton(this, "&Close", 5, new EventHandler(this.btnClose_Click));
            this.SuspendLayout();
            // 
            // lstProfiles
            // 
            this.lstProfiles.IntegralHeight = false;
            this.lstProfiles.Location = new Point(12, 12);
            this.lstProfiles.Name = "lstProfiles";
            this.lstProfiles.Size = new Size(150, rows.Top);
            this.lstProfiles.SelectedIndexChanged += new EventHandler(this.lstProfiles_SelectedIndexChanged);
            // 
            // pnlSettings
            // 
            this.pnlSettings.Enabled = false;
            this.pnlSettings.Location = new Point(172, 12);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new Size(380, rows.Top);
            this.cboProduct.Items.AddRange(Products);
            this.cboState.Items.AddRange(new object[] { "Shown", "Hidden" });
            this.cboProxyProtocol.Items.AddRange(new object[] { "SOCKS5", "SOCKS4" });
            // 
            // frmProfileConfiguration
            // 
            this.ClientSize = new Size(622, rows.Top + 56);
            this.Controls.Add(this.lstProfiles);
            this.Controls.Add(this.pnlSettings);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmProfileConfiguration";
            this.Text = "Configure Profiles";
            this.Activated += new EventHandler(this.frmProfileConfiguration_Activated);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Null when nothing is selected or when ProfileControl no longer knows the name.
        /// </summary>
        private Profile Selected
        {
            get { return lstProfiles.SelectedItem == null ? null : ProfileControl.GetProfile((string)lstProfiles.SelectedItem); }
        }

        /// <summary>
        /// Fills the list again and selects the named profile.
        /// </summary>
        private void LoadProfiles(string select)
        {
            lstProfiles.Items.Clear();
            foreach (Profile profile in ProfileControl.Profiles)
                lstProfiles.Items.Add(profile.ProfileName);
            if (select != null && ProfileControl.GetProfile(select) != null)
                lstProfiles.SelectedItem = ProfileControl.GetProfile(select).ProfileName;
            else if (lstProfiles.Items.Count > 0)
                lstProfiles.SelectedIndex = 0;
            // With no profiles, the settings stay disabled.
            pnlSettings.Enabled = lstProfiles.SelectedItem != null;
        }

        /// <summary>
        /// Asks for a name and makes the profile with it.
        /// </summary>
        public void NewProfile()
        {
            // A cancelled dialog gives null and a blank name gives empty; neither makes a profile.
            string name = AskName();
            if (string.IsNullOrEmpty(name))
                return;
            ProfileControl.MakeProfile(name);
            LoadProfiles(name);
        }

        public void EditProfile(Profile profile)
        {
            LoadProfiles(profile.ProfileName);
        }

        private string AskName()
        {
            using (Form ask = new Form())
            {
                TextBox name = new TextBox() { Location = new Point(12, 12), Width = 200 };
                Button ok = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(220, 10) };
                ask.Text = "New Profile";
                ask.ClientSize = new Size(305, 44);
                ask.FormBorderStyle = FormBorderStyle.FixedDialog;
                ask.StartPosition = FormStartPosition.CenterParent;
                ask.Controls.Add(name);
                ask.Controls.Add(ok);
                ask.AcceptButton = ok;
                // Only OK returns text; closing the box any other way returns null.
                return ask.ShowDialog(this) == DialogResult.OK ? name.Text.Trim() : null;
            }
        }

        private void lstProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            Profile profile = Selected;
            pnlSettings.Enabled = profile != null;
            if (profile == null)
                return;

            // CD keys come from the global settings and are reloaded on each selection, so keys
            // added meanwhile appear.
            cboCDKey.Items.Clear();
            cboCDKey.Items.AddRange(ProfileControl.Global.GetSettingStringList("CDKeys", "Key").ToArray());
            txtName.Text = profile.ProfileName;
            txtServer.Text = profile.GetSetting("Connection", "Server").ToString("");
            txtUsername.Text = profile.GetSetting("Connection", "Username").ToString("");
            txtPassword.Text = profile.GetSetting("Connection", "Password").ToString("");
            cboProduct.Text = profile.GetSetting("Connection", "Product").ToString("STAR");
            cboCDKey.Text = profile.GetSetting("Connection", "CDKey").ToString("");
            txtHomeChannel.Text = profile.GetSetting("Connection", "HomeChannel").ToString("");
            txtNamespace.Text = profile.GetSetting("Connection", "Namespace").ToString("");
            txtTrigger.Text = profile.GetSetting("Commands", "Trigger").ToString("");
            // Only a stored 3 means Hidden. Any other value shows as Shown and is saved back as 0,
            // so a stored 2 becomes 0.
            cboState.SelectedIndex = profile.GetSetting("General", "State").ToInteger(0) == 3 ? 1 : 0;
            chkLoadOnStart.Checked = profile.GetSetting("General", "LoadOnStart").ToBoolean(false);
            txtQuickChannels.Lines = profile.GetSettingStringList("QuickChannels", "Channel").ToArray();
            chkProxyUse.Checked = profile.GetSetting("AdvConn", "ProxyUse").ToBoolean(false);
            // The index matches the items: 1 is SOCKS4. Any other stored value shows SOCKS5 and is
            // saved as 0.
            cboProxyProtocol.SelectedIndex = profile.GetSetting("AdvConn", "ProxyProtocol").ToInteger(0) == 1 ? 1 : 0;
            txtProxyServer.Text = profile.GetSetting("AdvConn", "ProxyServer").ToString("");
            txtProxyPort.Text = profile.GetSetting("AdvConn", "ProxyPort").ToString("1080");
        }

        /// <summary>
        /// Writes the fields to the profile and its file; a changed name moves the file.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            Profile profile = Selected;
            if (profile == null)
                return;
            string name = txtName.Text.Trim();
            // A blank name keeps the old one. A new name is refused when another profile already
            // has it, and nothing is saved.
            if (name != "" && name != profile.ProfileName)
            {
                if (ProfileControl.GetProfile(name) != null)
                {
                    MessageBox.Show("A profile named " + name + " already exists.", "Telsalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                profile.ProfileName = name;
            }
            profile.SetSetting("Connection", "Server", txtServer.Text.Trim());
            profile.SetSetting("Connection", "Username", txtUsername.Text.Trim());
            // The password alone is not trimmed, so leading and trailing spaces are kept.
            profile.SetSetting("Connection", "Password", txtPassword.Text);
            profile.SetSetting("Connection", "Product", cboProduct.Text.Trim().ToUpper());
            profile.SetSetting("Connection", "CDKey", cboCDKey.Text.Trim());
            profile.SetSetting("Connection", "HomeChannel", txtHomeChannel.Text.Trim());
            profile.SetSetting("Connection", "Namespace", txtNamespace.Text.Trim());
            profile.SetSetting("Commands", "Trigger", txtTrigger.Text.Trim());
            profile.SetSetting("General", "State", cboState.SelectedIndex == 1 ? 3 : 0);
            profile.SetSetting("General", "LoadOnStart", chkLoadOnStart.Checked);
            profile.SetSetting("AdvConn", "ProxyUse", chkProxyUse.Checked);
            profile.SetSetting("AdvConn", "ProxyProtocol", cboProxyProtocol.SelectedIndex == 1 ? 1 : 0);
            profile.SetSetting("AdvConn", "ProxyServer", txtProxyServer.Text.Trim());
            profile.SetSetting("AdvConn", "ProxyPort", txtProxyPort.Text.Trim());
            // Saves the file as well.
            profile.SetSettingStringList("QuickChannels", "Channel", new List<string>(Array.FindAll(txtQuickChannels.Lines, line => line.Trim() != "")));
            // Refilled so a renamed profile shows under its new name.
            LoadProfiles(profile.ProfileName);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            NewProfile();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            Profile profile = Selected;
            // No is the default button.
            if (profile == null || MessageBox.Show("Delete the profile " + profile.ProfileName + "?", "Telsalia",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            profile.Delete();
            LoadProfiles(null);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            Program.MainForm.ImportProfile();
            // Refilled whatever the import did.
            LoadProfiles(null);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (Selected != null)
                Program.MainForm.ExportProfile(Selected);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmProfileConfiguration_Activated(object sender, EventArgs e)
        {
            // Only a change in the number of profiles refills the list. The selection is kept by
            // name, or falls back to the first entry.
            if (lstProfiles.Items.Count != ProfileControl.Profiles.Count)
                LoadProfiles((string)lstProfiles.SelectedItem);
        }
    }
}
