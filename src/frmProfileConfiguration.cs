using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Profiles;

namespace Telsalia
{
    /// <summary>
    /// File > New Profile and File > Configure Profiles: lists the profiles and edits the chosen
    /// one's settings.
    /// </summary>
    public class frmProfileConfiguration : Form
    {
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
        private int m_Row;

        public frmProfileConfiguration()
        {
            InitializeComponent();
            LoadProfiles(null);
        }

        private void InitializeComponent()
        {
            this.lstProfiles = new ListBox();
            this.pnlSettings = new Panel();
            this.txtName = AddRow("Name:", new TextBox());
            this.txtServer = AddRow("Server:", new TextBox());
            this.txtUsername = AddRow("Username:", new TextBox());
            this.txtPassword = AddRow("Password:", new TextBox());
            this.cboProduct = AddRow("Product:", new ComboBox());
            this.cboCDKey = AddRow("CD key:", new ComboBox());
            this.txtHomeChannel = AddRow("Home channel:", new TextBox());
            this.txtNamespace = AddRow("Namespace:", new TextBox());
            this.txtTrigger = AddRow("Command trigger:", new TextBox());
            this.cboState = AddRow("Window:", new ComboBox());
            this.chkLoadOnStart = AddRow("", new CheckBox());
            this.txtQuickChannels = AddRow("Quick channels:", new TextBox() { Multiline = true, Height = 60 });
            this.chkProxyUse = AddRow("", new CheckBox());
            this.cboProxyProtocol = AddRow("Proxy protocol:", new ComboBox());
            this.txtProxyServer = AddRow("Proxy server:", new TextBox());
            this.txtProxyPort = AddRow("Proxy port:", new TextBox());
            this.btnNew = new Button();
            this.btnSave = new Button();
            this.btnDelete = new Button();
            this.btnImport = new Button();
            this.btnExport = new Button();
            this.btnClose = new Button();
            this.pnlSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstProfiles
            // 
            this.lstProfiles.IntegralHeight = false;
            this.lstProfiles.Location = new Point(12, 12);
            this.lstProfiles.Name = "lstProfiles";
            this.lstProfiles.Size = new Size(150, m_Row);
            this.lstProfiles.SelectedIndexChanged += new EventHandler(this.lstProfiles_SelectedIndexChanged);
            // 
            // pnlSettings
            // 
            this.pnlSettings.Enabled = false;
            this.pnlSettings.Location = new Point(172, 12);
            this.pnlSettings.Name = "pnlSettings";
            this.pnlSettings.Size = new Size(380, m_Row);
            this.txtPassword.UseSystemPasswordChar = true;
            this.cboProduct.Items.AddRange(Products);
            this.cboState.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboState.Items.AddRange(new object[] { "Shown", "Hidden" });
            this.chkLoadOnStart.Text = "Open this profile when Telsalia starts";
            this.chkProxyUse.Text = "Connect through a proxy";
            this.cboProxyProtocol.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboProxyProtocol.Items.AddRange(new object[] { "SOCKS5", "SOCKS4" });
            // 
            // buttons
            // 
            AddButton(this.btnNew, "&New", 0, new EventHandler(this.btnNew_Click));
            AddButton(this.btnSave, "&Save", 1, new EventHandler(this.btnSave_Click));
            AddButton(this.btnDelete, "&Delete", 2, new EventHandler(this.btnDelete_Click));
            AddButton(this.btnImport, "&Import...", 3, new EventHandler(this.btnImport_Click));
            AddButton(this.btnExport, "E&xport...", 4, new EventHandler(this.btnExport_Click));
            AddButton(this.btnClose, "&Close", 5, new EventHandler(this.btnClose_Click));
            // 
            // frmProfileConfiguration
            // 
            this.ClientSize = new Size(564, m_Row + 62);
            this.Controls.Add(this.lstProfiles);
            this.Controls.Add(this.pnlSettings);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmProfileConfiguration";
            this.Text = "Configure Profiles";
            this.Activated += new EventHandler(this.frmProfileConfiguration_Activated);
            this.pnlSettings.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private T AddRow<T>(string label, T control) where T : Control
        {
            if (label != "")
                this.pnlSettings.Controls.Add(new Label() { Text = label, Location = new Point(0, m_Row + 3), AutoSize = true });
            control.Location = new Point(110, m_Row);
            control.Width = 260;
            this.pnlSettings.Controls.Add(control);
            m_Row += control is TextBox && ((TextBox)(Control)control).Multiline ? 66 : 26;
            return control;
        }

        private void AddButton(Button button, string text, int index, EventHandler click)
        {
            button.Location = new Point(172 + index * 64, m_Row + 24);
            button.Size = new Size(60, 26);
            button.Text = text;
            button.Click += click;
            this.Controls.Add(button);
        }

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
            pnlSettings.Enabled = lstProfiles.SelectedItem != null;
        }

        /// <summary>
        /// Asks for a name and makes the profile with it.
        /// </summary>
        public void NewProfile()
        {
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
                return ask.ShowDialog(this) == DialogResult.OK ? name.Text.Trim() : null;
            }
        }

        private void lstProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            Profile profile = Selected;
            pnlSettings.Enabled = profile != null;
            if (profile == null)
                return;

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
            cboState.SelectedIndex = profile.GetSetting("General", "State").ToInteger(0) == 3 ? 1 : 0;
            chkLoadOnStart.Checked = profile.GetSetting("General", "LoadOnStart").ToBoolean(false);
            txtQuickChannels.Lines = profile.GetSettingStringList("QuickChannels", "Channel").ToArray();
            chkProxyUse.Checked = profile.GetSetting("AdvConn", "ProxyUse").ToBoolean(false);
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
            LoadProfiles(profile.ProfileName);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            NewProfile();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            Profile profile = Selected;
            if (profile == null || MessageBox.Show("Delete the profile " + profile.ProfileName + "?", "Telsalia",
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;
            profile.Delete();
            LoadProfiles(null);
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            Program.MainForm.ImportProfile();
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
            if (lstProfiles.Items.Count != ProfileControl.Profiles.Count)
                LoadProfiles((string)lstProfiles.SelectedItem);
        }
    }
}
