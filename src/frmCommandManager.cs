using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Interaction;
using Telsalia.Interface;

namespace Telsalia
{
    /// <summary>
    /// File > Manage Commands: the commands of commands.fbx, the script function each calls, its
    /// aliases, the flags it requires and its arguments.
    /// </summary>
    public class frmCommandManager : Form
    {
        private ListBox lstCommands;
        private Panel pnlCommand;
        private TextBox txtName;
        private TextBox txtFunction;
        private TextBox txtAliases;
        private CheckedListBox lstFlags;
        private ComboBox cboCheck;
        private TextBox txtDescription;
        private TextBox txtArguments;
        private Button btnNew;
        private Button btnSave;
        private Button btnDelete;
        private Button btnSyntax;
        private Button btnClose;

        public frmCommandManager()
        {
            InitializeComponent();
            LoadCommands(-1);
        }

        private void InitializeComponent()
        {
            this.lstCommands = new ListBox();
            this.pnlCommand = new Panel();
            FormRows rows = new FormRows(this.pnlCommand, 0, 0);
            this.txtName = rows.Add("Name:", new TextBox());
            this.txtFunction = rows.Add("Function:", new TextBox());
            this.txtAliases = rows.Add("Aliases:", new TextBox());
            this.lstFlags = rows.Add("Requires flags:", new CheckedListBox() { CheckOnClick = true, Height = 100, IntegralHeight = false });
            this.cboCheck = rows.Add("Check:", new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList });
            this.txtDescription = rows.Add("Description:", new TextBox());
            this.txtArguments = rows.Add("Arguments:", new TextBox());
            FormRows buttons = new FormRows(this, 12, rows.Top + 12);
            this.btnNew = buttons.AddButton(this, "&New", 0, new EventHandler(this.btnNew_Click));
            this.btnSave = buttons.AddButton(this, "&Save", 1, new EventHandler(this.btnSave_Click));
            this.btnDelete = buttons.AddButton(this, "&Delete", 2, new EventHandler(this.btnDelete_Click));
            this.btnSyntax = buttons.AddButton(this, "S&yntax...", 3, new EventHandler(this.btnSyntax_Click));
            this.btnClose = buttons.AddButton(this, "&Close", 4, new EventHandler(this.btnClose_Click));
            this.SuspendLayout();
            // 
            // lstCommands
            // 
            this.lstCommands.IntegralHeight = false;
            this.lstCommands.Location = new Point(12, 12);
            this.lstCommands.Name = "lstCommands";
            this.lstCommands.Size = new Size(170, rows.Top);
            this.lstCommands.SelectedIndexChanged += new EventHandler(this.lstCommands_SelectedIndexChanged);
            // 
            // pnlCommand
            // 
            this.pnlCommand.Enabled = false;
            this.pnlCommand.Location = new Point(192, 12);
            this.pnlCommand.Name = "pnlCommand";
            this.pnlCommand.Size = new Size(380, rows.Top);
            foreach (XmlCmdCheckType check in Enum.GetValues(typeof(XmlCmdCheckType)))
                this.cboCheck.Items.Add(check);
            // 
            // frmCommandManager
            // 
            this.ClientSize = new Size(584, rows.Top + 56);
            this.Controls.Add(this.lstCommands);
            this.Controls.Add(this.pnlCommand);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmCommandManager";
            this.Text = "Manage Commands";
            this.ResumeLayout(false);
        }

        private XmlCommand Selected
        {
            // The list is filled from CommandList in the same order, so a list index is a
            // CommandList index. Sorting the list box would break this.
            get { return lstCommands.SelectedIndex < 0 ? null : CommandControl.CommandList[lstCommands.SelectedIndex]; }
        }

        private void LoadCommands(int select)
        {
            lstCommands.Items.Clear();
            foreach (XmlCommand command in CommandControl.CommandList)
                lstCommands.Items.Add(command.Name);
            // -1 stays -1 (no selection). An index past the end selects the last command: deleting
            // the 5th of 5 gives Min(4, 3) = 3. An empty list gives -1.
            lstCommands.SelectedIndex = Math.Min(select, lstCommands.Items.Count - 1);
            // Clearing the items already set the selection to -1, so setting -1 again raises no
            // change event. The panel state is set here for that case.
            pnlCommand.Enabled = Selected != null;
        }

        private void lstCommands_SelectedIndexChanged(object sender, EventArgs e)
        {
            XmlCommand command = Selected;
            pnlCommand.Enabled = command != null;
            if (command == null)
                return;
            txtName.Text = command.Name;
            txtFunction.Text = command.Function;
            txtAliases.Text = string.Join(" ", command.Aliases.ToArray());
            lstFlags.Items.Clear();
            foreach (XmlFlag flag in CommandControl.FlagsList)
                lstFlags.Items.Add(flag.Name, command.Requires.Flags.Contains(flag.Name));
            cboCheck.SelectedItem = command.Requires.Check;
            txtDescription.Text = command.Description;
            txtArguments.Text = string.Join(" ", command.Arguments.ToArray());
        }

        private static List<string> Words(string text)
        {
            // Splits on spaces and commas and drops empty pieces, so "a, b  c" gives a, b, c.
            return new List<string>(text.Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// Aliases are kept in lower case, as commands are matched; the arguments are names
        /// separated by spaces.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            XmlCommand command = Selected;
            if (command == null || txtName.Text.Trim() == "")
                return;
            command.Name = txtName.Text.Trim();
            command.Function = txtFunction.Text.Trim();
            command.Aliases = Words(txtAliases.Text.ToLower());
            command.Requires.Flags = new List<string>();
            foreach (string flag in lstFlags.CheckedItems)
                command.Requires.Flags.Add(flag);
            command.Requires.Check = (XmlCmdCheckType)cboCheck.SelectedItem;
            command.Description = txtDescription.Text.Trim();
            // Arguments keep their case; only aliases are lowered.
            command.Arguments = Words(txtArguments.Text);
            CommandControl.Save();
            // Reloading shows a renamed command in the list and keeps the same index selected.
            LoadCommands(lstCommands.SelectedIndex);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            CommandControl.MakeCommand(CommandControl.GetMakeName);
            LoadCommands(CommandControl.CommandList.Count - 1);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (Selected == null)
                return;
            // The index is taken before removal so the command that slides into that slot is
            // selected.
            int index = lstCommands.SelectedIndex;
            CommandControl.RemoveEntry(Selected);
            LoadCommands(index);
        }

        private void btnSyntax_Click(object sender, EventArgs e)
        {
            if (Selected != null)
                new frmSyntaxEditor(this, Selected).ShowDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
