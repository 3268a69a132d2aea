using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Interaction;
using Telsalia.Interface;

namespace Telsalia
{
    /// <summary>
    /// File > Manage Users: the entries of users.fbx (users, groups, clients, ...), their flags,
    /// notes and groups.
    /// </summary>
    public class frmUserEntryManager : Form
    {
        /// <summary>
        /// Recorded with every change made here, so the edit log shows which screen made it.
        /// </summary>
        private const string EditedBy = "User Entry Manager";

        private ListBox lstEntries;
        private Panel pnlEntry;
        private TextBox txtName;
        private ComboBox cboType;
        private CheckedListBox lstFlags;
        private TextBox txtNotes;
        private Button btnNew;
        private Button btnSave;
        private Button btnDelete;
        private Button btnGroups;
        private Button btnEdits;
        private Button btnClose;

        public frmUserEntryManager()
        {
            InitializeComponent();
            LoadEntries(-1);
        }

        private void InitializeComponent()
        {
            this.lstEntries = new ListBox();
            this.pnlEntry = new Panel();
            FormRows rows = new FormRows(this.pnlEntry, 0, 0);
            this.txtName = rows.Add("Name:", new TextBox());
            this.cboType = rows.Add("Type:", new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList });
            this.lstFlags = rows.Add("Flags:", new CheckedListBox() { CheckOnClick = true, Height = 120, IntegralHeight = false });
            this.txtNotes = rows.Add("Notes:", new TextBox() { Multiline = true, Height = 80 });
            FormRows buttons = new FormRows(this, 12, rows.Top + 12);
            this.btnNew = buttons.AddButton(this, "&New", 0, new EventHandler(this.btnNew_Click));
            this.btnSave = buttons.AddButton(this, "&Save", 1, new EventHandler(this.btnSave_Click));
            this.btnDelete = buttons.AddButton(this, "&Delete", 2, new EventHandler(this.btnDelete_Click));
            this.btnGroups = buttons.AddButton(this, "&Groups...", 3, new EventHandler(this.btnGroups_Click));
            this.btnEdits = buttons.AddButton(this, "&Edits...", 4, new EventHandler(this.btnEdits_Click));
            this.btnClose = buttons.AddButton(this, "&Close", 5, new EventHandler(this.btnClose_Click));
            this.SuspendLayout();
            // 
            // lstEntries
            // 
            this.lstEntries.IntegralHeight = false;
            this.lstEntries.Location = new Point(12, 12);
            this.lstEntries.Name = "lstEntries";
            this.lstEntries.Size = new Size(170, rows.Top);
            this.lstEntries.SelectedIndexChanged += new EventHandler(this.lstEntries_SelectedIndexChanged);
            // 
            // pnlEntry
            // 
            this.pnlEntry.Enabled = false;
            this.pnlEntry.Location = new Point(192, 12);
            this.pnlEntry.Name = "pnlEntry";
            this.pnlEntry.Size = new Size(380, rows.Top);
            foreach (XmlEntryType type in Enum.GetValues(typeof(XmlEntryType)))
                if (type != XmlEntryType.Cumulative)
                    this.cboType.Items.Add(type);
            // 
            // frmUserEntryManager
            // 
            this.ClientSize = new Size(584, rows.Top + 56);
            this.Controls.Add(this.lstEntries);
            this.Controls.Add(this.pnlEntry);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmUserEntryManager";
            this.Text = "Manage Users";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Indexes EntryList by the list box row, so the rows must stay in EntryList order, one per
        /// entry, with no sorting or filtering.
        /// </summary>
        private XmlEntry Selected
        {
            get { return lstEntries.SelectedIndex < 0 ? null : UserEntryControl.EntryList[lstEntries.SelectedIndex]; }
        }

        /// <summary>
        /// Lists the entries, one a line in the order of users.fbx, and selects the given one.
        /// </summary>
        private void LoadEntries(int select)
        {
            lstEntries.Items.Clear();
            foreach (XmlEntry entry in UserEntryControl.EntryList)
                lstEntries.Items.Add(entry.Name + " (" + entry.EntryType + ")");
            // Clamped to the last row, so a deleted last entry selects the new last one; an empty
            // list or -1 selects nothing. Setting the index fills the fields through
            // SelectedIndexChanged.
            lstEntries.SelectedIndex = Math.Min(select, lstEntries.Items.Count - 1);
            pnlEntry.Enabled = Selected != null;
        }

        private void lstEntries_SelectedIndexChanged(object sender, EventArgs e)
        {
            XmlEntry entry = Selected;
            pnlEntry.Enabled = entry != null;
            if (entry == null)
                return;
            txtName.Text = entry.Name;
            cboType.SelectedItem = entry.EntryType;
            lstFlags.Items.Clear();
            foreach (XmlFlag flag in CommandControl.FlagsList)
                lstFlags.Items.Add(flag.Name, entry.Has?.Flags?.Contains(flag.Name) ?? false);
            txtNotes.Lines = entry.Notes == null ? new string[0] : entry.Notes.ToArray();
        }

        /// <summary>
        /// Records the change on the entry and writes users.fbx.
        /// </summary>
        private void Changed(XmlEntry entry)
        {
            UserEntryControl.SetEditNow(entry, EditedBy, DateTime.Now);
            UserEntryControl.Save();
            // Rebuilt because the row text carries the name and type, which may have changed.
            LoadEntries(lstEntries.SelectedIndex);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            XmlEntry entry = Selected;
            string name = txtName.Text.Trim();
            // A blank name saves nothing, not even the flags or notes.
            if (entry == null || name == "")
                return;
            if (name != entry.Name)
            {
                // Takes the old name, so it must run before entry.Name changes.
                UserEntryControl.UpdateName(entry.Name, name);
                entry.Name = name;
            }
            entry.EntryType = (XmlEntryType)cboType.SelectedItem;
            // Replaced whole, so only the checked flags are kept.
            entry.Has = new XmlEntryHas();
            foreach (string flag in lstFlags.CheckedItems)
                entry.Has.Flags.Add(flag);
            // Blank note lines are dropped.
            entry.Notes = new List<string>(Array.FindAll(txtNotes.Lines, line => line.Trim() != ""));
            Changed(entry);
        }

        /// <summary>
        /// The groups checked in the groups selector: the entry leaves the groups not checked and
        /// joins the checked ones.
        /// </summary>
        public void SetGroups(List<string> groups)
        {
            XmlEntry entry = Selected;
            if (entry == null)
                return;
            foreach (string group in UserEntryControl.GetGroupsContaining(entry))
                if (!groups.Contains(group))
                    UserEntryControl.GetEntry(group).Members.Remove(entry.Name);
            UserEntryControl.SetGroupsContaining(entry, groups);
            Changed(entry);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            UserEntryControl.MakeEntry(UserEntryControl.GetMakeName);
            LoadEntries(UserEntryControl.EntryList.Count - 1);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (Selected == null)
                return;
            // Kept so the entry after the deleted one gets selected.
            int index = lstEntries.SelectedIndex;
            UserEntryControl.RemoveEntry(Selected);
            LoadEntries(index);
        }

        private void btnGroups_Click(object sender, EventArgs e)
        {
            if (Selected != null)
                new frmGroupsSelector(this, Selected).ShowDialog(this);
        }

        private void btnEdits_Click(object sender, EventArgs e)
        {
            if (Selected != null)
                new frmEditViewer(this, Selected).ShowDialog(this);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
