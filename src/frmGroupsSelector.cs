namespace Telsalia {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Interaction;

    public class frmGroupsSelector : Form {
        private IContainer components;
        private GroupBox grpGroupsList;
        private ListView lvGroups;
        private ColumnHeader columnGroup;
        private Button btnDone;
        private frmUserEntryManager m_Manager;
        private XmlEntry m_Entry;

        public frmGroupsSelector(frmUserEntryManager manager, XmlEntry entry) {
            this.InitializeComponent();
            this.m_Manager = manager;
            this.m_Entry = entry;
            // This must come after InitializeComponent and the field assignments, because it fills
            // lvGroups and reads m_Entry.
            this.LoadGroupsList();
        }

        private void btnDone_Click(object sender, EventArgs e) {
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This runs on every close, including the title-bar button, so the manager gets the
        /// checked names whatever DialogResult is. An empty list is still passed when nothing is
        /// checked.
        /// </summary>
        private void frmGroupsSelector_FormClosing(object sender, FormClosingEventArgs e) {
            List<string> checkedGroups = new List<string>();
            foreach (ListViewItem item in this.lvGroups.Items) {
                if (item.Checked) {
                    checkedGroups.Add(item.Text);
                }
            }
            this.m_Manager.SetGroups(checkedGroups);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmGroupsSelector));
            this.grpGroupsList = new GroupBox();
            this.lvGroups = new ListView();
            this.columnGroup = new ColumnHeader();
            this.btnDone = new Button();
            this.grpGroupsList.SuspendLayout();
            base.SuspendLayout();
            this.grpGroupsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grpGroupsList.Controls.Add(this.lvGroups);
            this.grpGroupsList.Location = new Point(13, 13);
            this.grpGroupsList.Margin = new Padding(4);
            this.grpGroupsList.Name = "grpGroupsList";
            this.grpGroupsList.Padding = new Padding(4);
            this.grpGroupsList.Size = new Size(436, 236);
            this.grpGroupsList.TabIndex = 5;
            this.grpGroupsList.TabStop = false;
            this.grpGroupsList.Text = "Groups List";
            this.lvGroups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvGroups.BackColor = Color.Black;
            this.lvGroups.CheckBoxes = true;
            this.lvGroups.Columns.AddRange(new ColumnHeader[] { this.columnGroup });
            this.lvGroups.ForeColor = Color.White;
            this.lvGroups.FullRowSelect = true;
            this.lvGroups.HeaderStyle = ColumnHeaderStyle.None;
            this.lvGroups.HideSelection = false;
            this.lvGroups.Location = new Point(8, 23);
            this.lvGroups.Margin = new Padding(4);
            this.lvGroups.Name = "lvGroups";
            this.lvGroups.Size = new Size(419, 204);
            this.lvGroups.TabIndex = 0;
            this.lvGroups.UseCompatibleStateImageBehavior = false;
            this.lvGroups.View = View.Details;
            this.columnGroup.Text = "Name";
            this.columnGroup.Width = 250;
            this.btnDone.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDone.DialogResult = DialogResult.Cancel;
            this.btnDone.Location = new Point(457, 13);
            this.btnDone.Margin = new Padding(4);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new Size(149, 28);
            this.btnDone.TabIndex = 6;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new EventHandler(this.btnDone_Click);
            base.AcceptButton = this.btnDone;
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(619, 262);
            base.Controls.Add(this.grpGroupsList);
            base.Controls.Add(this.btnDone);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmGroupsSelector";
            base.ShowInTaskbar = false;
            this.Text = "Select Groups";
            base.TopMost = true;
            base.FormClosing += new FormClosingEventHandler(this.frmGroupsSelector_FormClosing);
            this.grpGroupsList.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Only Group-type entries are listed. Membership is matched by name, so groups sharing a
        /// name are checked together.
        /// </summary>
        private void LoadGroupsList() {
            List<string> containingGroups = UserEntryControl.GetGroupsContaining(this.m_Entry);
            foreach (XmlEntry entry in UserEntryControl.EntryList) {
                if (entry.EntryType == XmlEntryType.Group) {
                    ListViewItem item = this.lvGroups.Items.Add(new ListViewItem(entry.Name));
                    if (containingGroups.Contains(entry.Name)) {
                        item.Checked = true;
                    }
                }
            }
        }
    }
}
