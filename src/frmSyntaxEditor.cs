namespace Telsalia {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml.XPath;
    using Interaction;

    public class frmSyntaxEditor : Form {
        private IContainer components;
        private GroupBox grpGroupsList;
        private ListView lvGroups;
        private ColumnHeader columnGroup;
        private Button btnDone;
        private frmCommandManager m_Manager;
        private XmlCommand m_Command;

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmSyntaxEditor));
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
            this.grpGroupsList.Size = new Size(0x1b4, 0xec);
            this.grpGroupsList.TabIndex = 5;
            this.grpGroupsList.TabStop = false;
            this.grpGroupsList.Text = "Arguments List";
            this.lvGroups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvGroups.BackColor = Color.Black;
            this.lvGroups.Columns.AddRange(new ColumnHeader[] { this.columnGroup });
            this.lvGroups.ForeColor = Color.White;
            this.lvGroups.FullRowSelect = true;
            this.lvGroups.HeaderStyle = ColumnHeaderStyle.None;
            this.lvGroups.HideSelection = false;
            this.lvGroups.Location = new Point(8, 0x17);
            this.lvGroups.Margin = new Padding(4);
            this.lvGroups.Name = "lvGroups";
            this.lvGroups.Size = new Size(0x1a3, 0xcc);
            this.lvGroups.TabIndex = 0;
            this.lvGroups.UseCompatibleStateImageBehavior = false;
            this.lvGroups.View = View.Details;
            this.columnGroup.Text = "Name";
            this.columnGroup.Width = 250;
            this.btnDone.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDone.DialogResult = DialogResult.Cancel;
            this.btnDone.Location = new Point(0x1c9, 13);
            this.btnDone.Margin = new Padding(4);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new Size(0x95, 0x1c);
            this.btnDone.TabIndex = 6;
            this.btnDone.Text = "Done";
            this.btnDone.UseVisualStyleBackColor = true;
            this.btnDone.Click += new EventHandler(this.btnDone_Click);
            base.AcceptButton = this.btnDone;
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x26b, 0x106);
            base.Controls.Add(this.grpGroupsList);
            base.Controls.Add(this.btnDone);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmSyntaxEditor";
            base.ShowInTaskbar = false;
            this.Text = "Syntax Editor";
            base.TopMost = true;
            this.grpGroupsList.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        public frmSyntaxEditor(frmCommandManager manager, XmlCommand command) {
            this.InitializeComponent();
            this.m_Manager = manager;
            this.m_Command = command;
            this.LoadArgumentsList();
        }

        /// <summary>
        /// Lists the command's arguments in their order.
        /// </summary>
        private void LoadArgumentsList() {
            foreach (string argument in this.m_Command.Arguments) {
                this.lvGroups.Items.Add(new ListViewItem(argument));
            }
        }

        /// <summary>
        /// The designer gives this button DialogResult.Cancel. Setting OK here makes Done, or Enter
        /// through AcceptButton, report OK, while any other way of closing reports Cancel.
        /// </summary>
        private void btnDone_Click(object sender, EventArgs e) {
            base.DialogResult = DialogResult.OK;
            base.Close();
        }
    }
}
