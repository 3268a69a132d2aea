using System;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Interaction;
using Telsalia.Interface;

namespace Telsalia
{
    /// <summary>
    /// File > Manage Flags: the flags that users have and commands require.
    /// </summary>
    public class frmFlagsManager : Form
    {
        private ListBox lstFlags;
        private Panel pnlFlag;
        private TextBox txtName;
        private TextBox txtDescription;
        private Button btnAdd;
        private Button btnSave;
        private Button btnRemove;
        private Button btnClose;

        public frmFlagsManager()
        {
            InitializeComponent();
            LoadFlags(-1);
        }

        private void InitializeComponent()
        {
            this.lstFlags = new ListBox();
            this.pnlFlag = new Panel();
            FormRows rows = new FormRows(this.pnlFlag, 0, 0);
            this.txtName = rows.Add("Name:", new TextBox());
            this.txtDescription = rows.Add("Description:", new TextBox() { Multiline = true, Height = 80 });
            FormRows buttons = new FormRows(this, 12, Math.Max(rows.Top, 150) + 12);
            this.btnAdd = buttons.AddButton(this, "&Add", 0, new EventHandler(this.btnAdd_Click));
            this.btnSave = buttons.AddButton(this, "&Save", 1, new EventHandler(this.btnSave_Click));
            this.btnRemove = buttons.AddButton(this, "&Remove", 2, new EventHandler(this.btnRemove_Click));
            this.btnClose = buttons.AddButton(this, "&Close", 3, new EventHandler(this.btnClose_Click));
            this.SuspendLayout();
            // 
            // lstFlags
            // 
            this.lstFlags.IntegralHeight = false;
            this.lstFlags.Location = new Point(12, 12);
            this.lstFlags.Name = "lstFlags";
            this.lstFlags.Size = new Size(150, 150);
            this.lstFlags.SelectedIndexChanged += new EventHandler(this.lstFlags_SelectedIndexChanged);
            // 
            // pnlFlag
            // 
            this.pnlFlag.Location = new Point(172, 12);
            this.pnlFlag.Name = "pnlFlag";
            this.pnlFlag.Size = new Size(380, 150);
            // 
            // frmFlagsManager
            // 
            this.ClientSize = new Size(564, 206);
            this.Controls.Add(this.lstFlags);
            this.Controls.Add(this.pnlFlag);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmFlagsManager";
            this.Text = "Manage Flags";
            this.ResumeLayout(false);
        }

        private XmlFlag Selected
        {
            // The list is filled from FlagsList in the same order, so a list index is a FlagsList
            // index.
            get { return lstFlags.SelectedIndex < 0 ? null : CommandControl.FlagsList[lstFlags.SelectedIndex]; }
        }

        private void LoadFlags(int select)
        {
            lstFlags.Items.Clear();
            foreach (XmlFlag flag in CommandControl.FlagsList)
                lstFlags.Items.Add(flag.Name);
            lstFlags.SelectedIndex = Math.Min(select, lstFlags.Items.Count - 1);
        }

        private void lstFlags_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection the fields keep their text, so it can be used for Add.
            if (Selected == null)
                return;
            txtName.Text = Selected.Name;
            txtDescription.Text = Selected.Description;
        }

        /// <summary>
        /// Adds a flag with the name and description typed in.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            string name = txtName.Text.Trim();
            // Blank names and exact (case-sensitive) duplicates are refused.
            if (name == "" || CommandControl.FlagsList.Exists(f => f.Name == name))
                return;
            CommandControl.FlagsList.Add(new XmlFlag() { Name = name, Description = txtDescription.Text.Trim() });
            CommandControl.Save();
            // List.Add appends, so Count - 1 selects the new flag.
            LoadFlags(CommandControl.FlagsList.Count - 1);
        }

        /// <summary>
        /// Renames and describes the chosen flag.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (Selected == null || txtName.Text.Trim() == "")
                return;
            // A rename is not checked against the other flag names.
            Selected.Name = txtName.Text.Trim();
            Selected.Description = txtDescription.Text.Trim();
            CommandControl.Save();
            LoadFlags(lstFlags.SelectedIndex);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (Selected == null)
                return;
            // The index is kept so the next flag, now at that slot, is selected.
            int index = lstFlags.SelectedIndex;
            CommandControl.FlagsList.Remove(Selected);
            CommandControl.Save();
            LoadFlags(index);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
