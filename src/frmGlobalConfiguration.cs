using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Interface;
using Telsalia.Interface.Conversations;
using Telsalia.IO;
using Telsalia.Profiles;

namespace Telsalia
{
    /// <summary>
    /// File > Configure Global Settings: the global settings that the program reads, and the font
    /// and colour style of each kind of text.
    /// </summary>
    public class frmGlobalConfiguration : Form
    {
        private TabControl tabs;
        private ListBox lstStyles;
        private ComboBox cboFontFamily;
        private CheckBox chkBold;
        private CheckBox chkItalic;
        private CheckBox chkUnderline;
        private ColorComboBox cboColor;
        private ComboBox cboStyleType;
        private TextBox txtTemplate;
        private Button btnSave;
        private Button btnClose;

        /// <summary>
        /// What Save writes, one for each setting shown.
        /// </summary>
        private readonly List<Action> m_Save = new List<Action>();
        /// <summary>
        /// Working copies of the styles that have been opened. Only these are written on Save.
        /// </summary>
        private readonly Dictionary<FCSObjects, FCSSetting> m_Styles = new Dictionary<FCSObjects, FCSSetting>();
        /// <summary>
        /// None means no style is shown yet, so the first selection has nothing to store.
        /// </summary>
        private FCSObjects m_Style = FCSObjects.None;

        public frmGlobalConfiguration()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.tabs = new TabControl();
            this.SuspendLayout();

            FormRows rows = Page("Start Up");
            AddChoice(rows, "StartUp", "PositionChoice", "Position:", 0, "Chosen by the system", "Saved when moved", "Last saved");
            AddChoice(rows, "StartUp", "State", "Window:", 0, "As designed", "Normal", "Maximized", "Minimized", "In the tray");
            AddChoice(rows, "StartUp", "StyleChoice", "Profile windows:", 0, "Inside the main window", "Inside, with tabs", "Separate windows");

            rows = Page("Interface");
            AddChoice(rows, "Interface", "OrderChannel", "Channel order:", 0, "Operators at the top", "Join order", "Alphabetical, descending",
                "Alphabetical, descending (2)", "Operators at the bottom", "Reverse join order", "Alphabetical", "Alphabetical (2)");
            AddChoice(rows, "Interface", "Perspective", "Names:", 0, "As sent", "With gateway, but for strategy games", "With gateway, strategy games only",
                "Always with gateway", "Never with gateway");
            AddCheck(rows, "Interface", "ShowJoinLeaveMessages", "Show joins and leaves", true);
            AddCheck(rows, "Interface", "ShowUserInChannelMessages", "Show the users in a channel on joining it", false);
            AddCheck(rows, "Interface", "RTBInLineSearch", "Search as you type in chat views", true);
            AddCheck(rows, "Interface", "RTBURLDetection", "Detect links in chat views", true);
            AddCheck(rows, "Interface", "RTBMaxChars", "Cut long lines", true);
            AddText(rows, "Interface", "RTBMaxCharsNumber", "Line length:", "1000");
            AddText(rows, "Interface", "D2StyleWithChar", "Character names:", "%c (*%u)");
            AddText(rows, "Interface", "D2StyleWithoutChar", "Names, no character:", "*%u");

            rows = Page("Interaction");
            AddCheck(rows, "Interaction", "CommandsEnabled", "Answer commands", true);
            AddText(rows, "Commands", "Trigger", "Profile trigger:", "!");
            AddText(rows, "Interaction", "Trigger", "Global trigger:", "!!");
            AddCheck(rows, "Interaction", "CommandsTriggerProfile", "Commands after the profile trigger", true);
            AddCheck(rows, "Interaction", "CommandsTriggerGlobal", "Commands after the global trigger", true);
            AddCheck(rows, "Interaction", "CommandsTriggerUsername", "Commands after \"name: \" or \"name, \"", true);
            AddCheck(rows, "Interaction", "CommandsTriggerOps", "Commands after \"ops, \" while operator", true);
            AddCheck(rows, "Interaction", "CommandsTriggerBots", "Commands after \"bots, \"", true);
            AddCheck(rows, "Interaction", "CommandsTriggerlessWhisper", "Whispers are commands without a trigger", false);
            AddCheck(rows, "Interaction", "CommandsCrossProfile", "Commands may name another open profile", false);
            AddCheck(rows, "Interaction", "CommandsWhisperResponse", "Answer channel commands by whisper", false);

            TabPage styles = new TabPage("Fonts and Colours");
            this.tabs.TabPages.Add(styles);
            this.lstStyles = new ListBox() { Location = new Point(8, 8), Size = new Size(230, 330), IntegralHeight = false };
            foreach (FCSObjects style in Enum.GetValues(typeof(FCSObjects)))
                if (style != FCSObjects.None)
                    this.lstStyles.Items.Add(style);
            this.lstStyles.SelectedIndexChanged += new EventHandler(this.lstStyles_SelectedIndexChanged);
            styles.Controls.Add(this.lstStyles);
            rows = new FormRows(styles, 248, 8);
            this.cboFontFamily = rows.Add("Font:", new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList });
            this.cboFontFamily.Items.Add("(default)");
            foreach (FontFamily family in FontFamily.Families)
                this.cboFontFamily.Items.Add(family.Name);
            this.chkBold = rows.Add("", new CheckBox() { Text = "Bold" });
            this.chkItalic = rows.Add("", new CheckBox() { Text = "Italic" });
            this.chkUnderline = rows.Add("", new CheckBox() { Text = "Underline" });
            this.cboColor = rows.Add("Colour:", new ColorComboBox());
            this.cboStyleType = rows.Add("Style:", new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList });
            this.cboStyleType.Items.AddRange(new object[] { FCSStyle.Default, FCSStyle.Hidden, FCSStyle.Custom });
            this.cboStyleType.SelectedIndexChanged += new EventHandler(this.cboStyleType_SelectedIndexChanged);
            this.txtTemplate = rows.Add("Template (%t):", new TextBox());

            FormRows buttons = new FormRows(this, 12, 394);
            this.btnSave = buttons.AddButton(this, "&Save", 0, new EventHandler(this.btnSave_Click));
            this.btnClose = buttons.AddButton(this, "&Close", 1, new EventHandler(this.btnClose_Click));
            // 
            // tabs
            // 
            this.tabs.Location = new Point(12, 12);
            this.tabs.Name = "tabs";
            this.tabs.Size = new Size(640, 376);
            // 
            // frmGlobalConfiguration
            // 
            this.ClientSize = new Size(664, 432);
            this.Controls.Add(this.tabs);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmGlobalConfiguration";
            this.Text = "Configure Global Settings";
            this.ResumeLayout(false);
        }

        private FormRows Page(string text)
        {
            TabPage page = new TabPage(text);
            this.tabs.TabPages.Add(page);
            return new FormRows(page, 8, 8);
        }

        private static Setting Get(string section, string key)
        {
            return ProfileControl.Global.GetSetting(section, key);
        }

        private void AddCheck(FormRows rows, string section, string key, string text, bool defaultValue)
        {
            CheckBox box = rows.Add("", new CheckBox() { Text = text, Checked = Get(section, key).ToBoolean(defaultValue) });
            box.Width = 400;
            // The closure captures section, key and box. Nothing is written until Save runs it.
            m_Save.Add(() => ProfileControl.Global.SetSetting(section, key, box.Checked));
        }

        private void AddChoice(FormRows rows, string section, string key, string label, int defaultValue, params string[] choices)
        {
            ComboBox box = rows.Add(label, new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList });
            box.Items.AddRange(choices);
            int value = Get(section, key).ToInteger(defaultValue);
            // A stored value outside the choices falls back to the default: 7 with three choices
            // gives 0. The stored value is the choice's position, so reordering the choices
            // changes what saved values mean.
            box.SelectedIndex = value >= 0 && value < choices.Length ? value : defaultValue;
            m_Save.Add(() => ProfileControl.Global.SetSetting(section, key, box.SelectedIndex));
        }

        private void AddText(FormRows rows, string section, string key, string label, string defaultValue)
        {
            TextBox box = rows.Add(label, new TextBox() { Text = Get(section, key).ToString(defaultValue) });
            m_Save.Add(() => ProfileControl.Global.SetSetting(section, key, box.Text));
        }

        /// <summary>
        /// Keeps the shown style's fields in its working copy.
        /// </summary>
        private void StoreStyle()
        {
            if (m_Style == FCSObjects.None)
                return;
            FontStyle fontStyle = (chkBold.Checked ? FontStyle.Bold : 0) | (chkItalic.Checked ? FontStyle.Italic : 0) | (chkUnderline.Checked ? FontStyle.Underline : 0);
            // Index 0 is "(default)" and is stored as a null family. The background colour is
            // taken from the working copy because no field edits it.
            m_Styles[m_Style] = new FCSSetting(cboFontFamily.SelectedIndex > 0 ? (string)cboFontFamily.SelectedItem : null, fontStyle,
                cboColor.SelectedColor, m_Styles[m_Style].ColorBack, (FCSStyle)cboStyleType.SelectedItem, txtTemplate.Text);
        }

        private void lstStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The shown style is stored before switching, or its edits would be lost.
            StoreStyle();
            m_Style = (FCSObjects)lstStyles.SelectedItem;
            // A copy is made on first view; after that the edited copy is used.
            if (!m_Styles.ContainsKey(m_Style))
                m_Styles[m_Style] = FCSControl.GetCurrentSetting(m_Style);
            FCSSetting style = m_Styles[m_Style];
            cboFontFamily.SelectedItem = style.FontFamily;
            // A null family, or one not installed, shows as "(default)".
            if (cboFontFamily.SelectedIndex < 0)
                cboFontFamily.SelectedIndex = 0;
            chkBold.Checked = (style.FontStyle & FontStyle.Bold) != 0;
            chkItalic.Checked = (style.FontStyle & FontStyle.Italic) != 0;
            chkUnderline.Checked = (style.FontStyle & FontStyle.Underline) != 0;
            cboColor.SelectedColor = style.ColorFore;
            cboStyleType.SelectedItem = style.StyleType;
            // A null template shows the style's default template.
            txtTemplate.Text = style.StyleCustom ?? FCSControl.GetDefaultSetting(m_Style).StyleCustom;
        }

        /// <summary>
        /// The template is used by Custom styles only.
        /// </summary>
        private void cboStyleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtTemplate.Enabled = (FCSStyle)cboStyleType.SelectedItem == FCSStyle.Custom;
        }

        /// <summary>
        /// Writes the global settings, then redraws the open chat views in the new styles.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // The shown style is only stored when the selection changes, so it is stored here
            // first.
            StoreStyle();
            foreach (Action save in m_Save)
                save();
            foreach (KeyValuePair<FCSObjects, FCSSetting> style in m_Styles)
                ProfileControl.Global.SetSetting("FontColorStyle", style.Key.ToString(), style.Value);
            // Written once, after every setting is set. The chat views are redrawn only after
            // that.
            ProfileControl.Global.SaveSettings();
            Program.MainForm.RefreshRtbs();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
