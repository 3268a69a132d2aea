namespace Telsalia {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Interaction;

    public class frmSyntaxEditor : Form {
        private IContainer components;
        private GroupBox grpArgumentsList;
        private ListView lvArguments;
        private ColumnHeader columnArgument;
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
            this.grpArgumentsList = new GroupBox();
            this.lvArguments = new ListView();
            this.columnArgument = new ColumnHeader();
            this.btnDone = new Button();
            this.grpArgumentsList.SuspendLayout();
            base.SuspendLayout();
            this.grpArgumentsList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grpArgumentsList.Controls.Add(this.lvArguments);
            this.grpArgumentsList.Location = new Point(13, 13);
            this.grpArgumentsList.Margin = new Padding(4);
            this.grpArgumentsList.Name = "grpArgumentsList";
            this.grpArgumentsList.Padding = new Padding(4);
            this.grpArgumentsList.Size = new Size(436, 236);
            this.grpArgumentsList.TabIndex = 5;
            this.grpArgumentsList.TabStop = false;
            this.grpArgumentsList.Text = "Arguments List";
            this.lvArguments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvArguments.BackColor = Color.Black;
            this.lvArguments.Columns.AddRange(new ColumnHeader[] { this.columnArgument });
            this.lvArguments.ForeColor = Color.White;
            this.lvArguments.FullRowSelect = true;
            this.lvArguments.HeaderStyle = ColumnHeaderStyle.None;
            this.lvArguments.HideSelection = false;
            this.lvArguments.Location = new Point(8, 23);
            this.lvArguments.Margin = new Padding(4);
            this.lvArguments.Name = "lvArguments";
            this.lvArguments.Size = new Size(419, 204);
            this.lvArguments.TabIndex = 0;
            this.lvArguments.UseCompatibleStateImageBehavior = false;
            this.lvArguments.View = View.Details;
            this.columnArgument.Text = "Name";
            this.columnArgument.Width = 250;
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
            base.Controls.Add(this.grpArgumentsList);
            base.Controls.Add(this.btnDone);
            base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmSyntaxEditor";
            base.ShowInTaskbar = false;
            this.Text = "Syntax Editor";
            base.TopMost = true;
            this.grpArgumentsList.ResumeLayout(false);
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
                this.lvArguments.Items.Add(new ListViewItem(argument));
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
