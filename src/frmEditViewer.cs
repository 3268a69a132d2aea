namespace Telsalia {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Interaction;

    public class frmEditViewer : Form {
        private IContainer components;
        private GroupBox grpEditsList;
        private ListView lvEdits;
        private ColumnHeader columnEditTime;
        private Button btnDone;
        private ColumnHeader columnEditBy;
        private frmUserEntryManager m_Manager;
        private XmlEntry m_Entry;

        public frmEditViewer(frmUserEntryManager manager, XmlEntry entry) {
            this.InitializeComponent();
            this.m_Manager = manager;
            this.m_Entry = entry;
            // This must come after InitializeComponent, because it adds rows to lvEdits.
            this.LoadEditsList();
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

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmEditViewer));
            this.grpEditsList = new GroupBox();
            this.lvEdits = new ListView();
            this.columnEditTime = new ColumnHeader();
            this.columnEditBy = new ColumnHeader();
            this.btnDone = new Button();
            this.grpEditsList.SuspendLayout();
            base.SuspendLayout();
            this.grpEditsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grpEditsList.Controls.Add(this.lvEdits);
            this.grpEditsList.Location = new Point(13, 13);
            this.grpEditsList.Margin = new Padding(4);
            this.grpEditsList.Name = "grpEditsList";
            this.grpEditsList.Padding = new Padding(4);
            this.grpEditsList.Size = new Size(436, 236);
            this.grpEditsList.TabIndex = 5;
            this.grpEditsList.TabStop = false;
            this.grpEditsList.Text = "Edits List";
            this.lvEdits.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvEdits.BackColor = Color.Black;
            this.lvEdits.Columns.AddRange(new ColumnHeader[] { this.columnEditTime, this.columnEditBy });
            this.lvEdits.ForeColor = Color.White;
            this.lvEdits.FullRowSelect = true;
            this.lvEdits.HeaderStyle = ColumnHeaderStyle.None;
            this.lvEdits.HideSelection = false;
            this.lvEdits.Location = new Point(8, 23);
            this.lvEdits.Margin = new Padding(4);
            this.lvEdits.Name = "lvEdits";
            this.lvEdits.Size = new Size(419, 204);
            this.lvEdits.TabIndex = 0;
            this.lvEdits.UseCompatibleStateImageBehavior = false;
            this.lvEdits.View = View.Details;
            this.columnEditTime.Text = "Time";
            this.columnEditTime.Width = 150;
            this.columnEditBy.Text = "By";
            this.columnEditBy.Width = 200;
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
            base.Controls.Add(this.grpEditsList);
            base.Controls.Add(this.btnDone);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmEditViewer";
            base.ShowInTaskbar = false;
            this.Text = "Edits Viewer";
            base.TopMost = true;
            this.grpEditsList.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The creation record always comes first, in gold, followed by the edits in the order
        /// Edits yields them. Created is used without a null check, so it must be set.
        /// </summary>
        private void LoadEditsList() {
            XmlEntryEdit created = this.m_Entry.Created;
            // Date and time use the current culture's short formats, joined by two spaces.
            ListViewItem item = this.lvEdits.Items.Add(new ListViewItem(new string[] { created.Time.ToShortDateString() + "  " + created.Time.ToShortTimeString(), created.By + " (created)" }));
            item.ForeColor = Color.Gold;
            foreach (XmlEntryEdit edit in this.m_Entry.Edits) {
                this.lvEdits.Items.Add(new ListViewItem(new string[] { edit.Time.ToShortDateString() + "  " + edit.Time.ToShortTimeString(), edit.By }));
            }
        }
    }
}
