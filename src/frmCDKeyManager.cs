using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Profiles;

namespace Telsalia
{
    /// <summary>
    /// File > Manage CD-Keys: the CD keys kept in the global settings (CDKeys/Key1..N), which
    /// the profile configuration offers.
    /// </summary>
    public class frmCDKeyManager : Form
    {
        private ListBox lstKeys;
        private TextBox txtKey;
        private Button btnAdd;
        private Button btnChange;
        private Button btnRemove;
        private Button btnClose;

        public frmCDKeyManager()
        {
            InitializeComponent();
            // Keys load in Key1..N order, which is the order SaveKeys writes them back in.
            lstKeys.Items.AddRange(ProfileControl.Global.GetSettingStringList("CDKeys", "Key").ToArray());
        }

        private void InitializeComponent()
        {
            this.lstKeys = new ListBox();
            this.txtKey = new TextBox();
            this.btnAdd = new Button();
            this.btnChange = new Button();
            this.btnRemove = new Button();
            this.btnClose = new Button();
            this.SuspendLayout();
            // 
            // lstKeys
            // 
            this.lstKeys.IntegralHeight = false;
            this.lstKeys.Location = new Point(12, 12);
            this.lstKeys.Name = "lstKeys";
            this.lstKeys.Size = new Size(260, 180);
            this.lstKeys.SelectedIndexChanged += new EventHandler(this.lstKeys_SelectedIndexChanged);
            // 
            // txtKey
            // 
            this.txtKey.Location = new Point(12, 200);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new Size(260, 22);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new Point(282, 198);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(80, 26);
            this.btnAdd.Text = "&Add";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnChange
            // 
            this.btnChange.Location = new Point(282, 12);
            this.btnChange.Name = "btnChange";
            this.btnChange.Size = new Size(80, 26);
            this.btnChange.Text = "C&hange";
            this.btnChange.Click += new EventHandler(this.btnChange_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new Point(282, 44);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(80, 26);
            this.btnRemove.Text = "&Remove";
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(282, 166);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(80, 26);
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmCDKeyManager
            // 
            this.AcceptButton = this.btnAdd;
            this.ClientSize = new Size(374, 236);
            this.Controls.Add(this.lstKeys);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnChange);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmCDKeyManager";
            this.Text = "Manage CD-Keys";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Writes the list to the global settings file.
        /// </summary>
        private void SaveKeys()
        {
            List<string> keys = new List<string>();
            // The whole list is rewritten on every add, change or remove, so list order becomes
            // the Key1..N numbering.
            foreach (string key in lstKeys.Items)
                keys.Add(key);
            ProfileControl.Global.SetSettingStringList("CDKeys", "Key", keys);
        }

        private void lstKeys_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a key copies it into the box so Change edits that key. A null selection
            // leaves the box as it was.
            if (lstKeys.SelectedItem != null)
                txtKey.Text = (string)lstKeys.SelectedItem;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string key = txtKey.Text.Trim();
            // Blank entries and exact duplicates are ignored. The comparison is case-sensitive.
            if (key == "" || lstKeys.Items.Contains(key))
                return;
            lstKeys.Items.Add(key);
            txtKey.Clear();
            txtKey.Focus();
            SaveKeys();
        }

        private void btnChange_Click(object sender, EventArgs e)
        {
            string key = txtKey.Text.Trim();
            // Change needs a selected key and non-blank text.
            if (lstKeys.SelectedIndex < 0 || key == "")
                return;
            lstKeys.Items[lstKeys.SelectedIndex] = key;
            SaveKeys();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstKeys.SelectedIndex < 0)
                return;
            lstKeys.Items.RemoveAt(lstKeys.SelectedIndex);
            txtKey.Clear();
            SaveKeys();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
