/*
 * Serves as the application's main window: it sizes and styles itself from the global "StartUp"
 * settings, handles command-line arguments, copies .fbp profile files in and out, opens profiles
 * as windows and hides itself or single profiles. The constructor stores the arguments,
 * initializes the command, user and profile controllers and applies the stored position, window
 * state and style. Load then creates the script output window, processes the stored arguments and
 * asks ProfileControl to load start-up profiles. m_WindowStyle decides how MakeChild and
 * OpenProfile attach profile windows, and the m_Last* fields carry the window bounds from
 * HideInTray to RestoreFromTray.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Telsalia.Profiles;
using Telsalia.Properties;
using Telsalia.Interface;
using Telsalia.Interaction;

namespace Telsalia
{
    public partial class frmMain : Form
    {
        /************
         * EVENTS
         ************/

        #region Events
        public frmMain(string[] args)
        {
            InitializeComponent();
            // Arguments are only recorded here; ProcessCommandLine runs later from Load, after the
            // controllers are initialized and the form is loading.
            StoreCommandLine(args);

            CommandControl.Initialize();
            UserEntryControl.Initialize();
            ProfileControl.Initialize();

            // PositionChoice 0 or any unknown value lets Windows pick the bounds; 1 and 2 both
            // restore the stored left, top, width and height, using 200, 200, 800 and 600 when a
            // value is missing.
            int state = ProfileControl.Global.GetSetting("StartUp", "PositionChoice").ToInteger(0);
            switch (state)
            {
                case (0):
                default:
                    this.StartPosition = FormStartPosition.WindowsDefaultBounds;
                    break;
                case (2):
                case (1):
                    this.Location = new System.Drawing.Point(ProfileControl.Global.GetSetting("StartUp", "PositionL").ToInteger(200), ProfileControl.Global.GetSetting("StartUp", "PositionT").ToInteger(200));
                    this.Size = new System.Drawing.Size(ProfileControl.Global.GetSetting("StartUp", "PositionW").ToInteger(800), ProfileControl.Global.GetSetting("StartUp", "PositionH").ToInteger(600));
                    this.StartPosition = FormStartPosition.Manual;
                    break;
            }

            // Seeds the bounds that RestoreFromTray puts back, so a restore always has values even
            // before HideInTray records newer ones.
            m_LastPositionL = Left;
            m_LastPositionT = Top;
            m_LastPositionW = Width;
            m_LastPositionH = Height;

            // State 1, 2 and 3 map to Normal, Maximized and Minimized; 0, 4 and other values keep
            // the designer's state, and 4 also makes Load send the window to the tray.
            state = ProfileControl.Global.GetSetting("StartUp", "State").ToInteger(0);
            switch (state)
            {
                case (1):
                    this.WindowState = FormWindowState.Normal;
                    break;
                case (2):
                    this.WindowState = FormWindowState.Maximized;
                    break;
                case (3):
                    this.WindowState = FormWindowState.Minimized;
                    break;
                case (0):
                case (4):
                    break;
            }

            m_LastState = this.WindowState;

            // StyleChoice 0 (and unknown values) is MDI without the tab strip, 1 is MDI with tabs,
            // and 2 turns off MDI so profile windows become separate top-level forms.
            m_WindowStyle = ProfileControl.Global.GetSetting("StartUp", "StyleChoice").ToInteger(0);
            switch (this.WindowStyle)
            {
                case (0):
                default:
                    this.tabs.Visible = false;
                    break;
                case (1):
                    break;
                case (2):
                    this.tabs.Visible = false;
                    this.IsMdiContainer = false;
                    break;
            }
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            if (ProfileControl.Global.GetSetting("StartUp", "State").ToInteger(0) == 4)
            {
                // Startup state 4 means start hidden, with only the tray icon showing.
                HideInTray();
            }
            this.Text = "Telsalia " + Resources.Version + " by Alex Doe and Sam Roe";
            this.lblStatus.Text = "Ready";

            // The script output window is created at once and then hidden, so ScriptOutput,
            // mnuScriptsReload_Click and frmMain_FormClosing always have an instance to work with.
            m_frmScriptOutput = Show(m_frmScriptOutput);
            m_frmScriptOutput.Hide();
            ProcessCommandLine();
            // Runs after the command-line imports, so any profile imported and opened from the
            // arguments is already handled when start-up profiles load.
            ProfileControl.LoadOnTelsaliaStart(this);
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Also reached through File > Exit and the tray menu's Exit, which both call Close.
            m_frmScriptOutput.Terminate();
        }
        #endregion
        
        /**********************
         * Common Info
         **********************/

        #region CommonInfo

        private List<string> m_CommandArgs = new List<string>();

        #endregion

        /********************
         * Command Line Code
         ********************/

        #region CommandLineCode
        public void StoreCommandLine(string[] args)
        {
            foreach (string s in args) { m_CommandArgs.Add(s); }
        }

        /// <summary>
        /// Walks the stored arguments. "-showpackets" in any letter case turns packet display on.
        /// Any other argument is taken as a file path, and a path split at spaces is rebuilt from
        /// its pieces between quotes. Only files that exist and end in ".fbp" are imported.
        /// </summary>
        public void ProcessCommandLine()
        {
            List<string> paths = new List<string>();
            bool hasMultipleArguments = false;
            string filePath;
            FileInfo file;

            // Arguments "\"C:\My" and "Profiles\a.fbp\"" are handled like this: the first starts a
            // quoted run and is buffered, the second ends it, and the joined text "\"C:\My
            // Profiles\a.fbp\"" is trimmed of spaces and quotes to C:\My Profiles\a.fbp.
            foreach (string argument in m_CommandArgs)
            {
                //Process Show Packets command
                if (argument.ToLower() == "-showpackets")
                {
                    m_ShowPackets = true;
                    mnuToolsPackets.Checked = true;
                }

                //Check for Telsalia setup (applies when drag/dropping)
                else
                {
                    filePath = "";

                    //Check for spaces in the filename (this means it has multiple arguments)
                    if (argument.StartsWith("\"") && !hasMultipleArguments)
                    {
                        hasMultipleArguments = true;
                    }

                    if (hasMultipleArguments)
                    {
                        if (argument.EndsWith("\""))
                        {
                            // An argument such as "\"a.fbp\"" both opens and closes a run, so it
                            // takes this branch by itself and becomes a.fbp.
                            paths.Add(argument);
                            hasMultipleArguments = false;
                            foreach (string path in paths)
                            {
                                filePath += path + " ";
                            }
                            filePath = filePath.Trim().Trim(new char[] { '"' });
                            paths.Clear();
                        }
                        else
                        {
                            paths.Add(argument);
                            // Buffered pieces are not files yet, so the existence check is skipped
                            // until the closing piece arrives.
                            continue;
                        }
                    }
                    else
                    {
                        filePath = argument;
                    }

                    //Import Profile if one exists
                    file = new FileInfo(filePath);
                    if (file.Exists)
                    {
                        // The extension match is case-sensitive, so only a lowercase ".fbp" leads
                        // to an import.
                        switch (file.Extension)
                        {
                            case (".fbp"):
                                ImportProfile(file);
                                break;
                        }
                    }
                }
            }
        }

        #endregion

        /***********************************
         * Import and Export Profiles Code 
         ***********************************/

        #region ImportExportProfiles

        /**********
         * Import
         **********/

        public void ImportProfile()
        {
            // Uses the profile configuration form as owner; the selected files are handled in
            // dlgImportProfile_FileOk.
            dlgImportProfile.Title = "Import a Profile";
            dlgImportProfile.ShowDialog(m_frmProfileConfig);
        }

        private void dlgImportProfile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The dialog allows more than one selection, and each chosen file is imported in turn,
            // with its own prompts.
            foreach (string filePath in dlgImportProfile.FileNames)
            {
                ImportProfile(new FileInfo(filePath));
            }
        }

        private void ImportProfile(FileInfo file)
        {
            if (!file.Exists)
            {
                MessageBox.Show("The profile " + file.Name + " does not exist.", "Telsalia",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Files already in the application folder are used where they are; others are copied
            // in first. Trailing backslashes are removed and the match ignores case, so "C:\App\"
            // and "c:\app" count as the same folder.
            if (!string.Equals(file.Directory.FullName.TrimEnd('\\'), new DirectoryInfo(Program.ApplicationFolder).FullName.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase))
            {
                string folderTarget = Program.ApplicationFolder + @"\" + file.Name;

                if (File.Exists(folderTarget))
                {
                    // No is the default. Declining keeps the file already in the folder, and the
                    // import below goes on using that file's name.
                    if (MessageBox.Show("The profile " + file.Name + " already exists.  Do you want to overwrite it?", "Telsalia",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        file.CopyTo(folderTarget, true);
                    }
                }
                else
                {
                    file.CopyTo(folderTarget, false);
                }
            }

            // The profile name is the file name without its extension, for example "bot.fbp" (7
            // characters) minus ".fbp" (4) gives Substring(0, 3) = "bot".
            Profile profile = ProfileControl.MakeProfile((file.Name).Substring(0, file.Name.Length - file.Extension.Length));

            if (MessageBox.Show("The profile " + profile.ProfileName + " was successfully imported.  Do you want to open it?", "Telsalia",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                OpenProfile(profile.ProfileName);
            }
        }

        /*********
         * Export
         ********/

        public void ExportProfile(Profile profile)
        {
            // Tag carries the profile to dlgExportProfile_FileOk, which has no other way to know
            // which profile was chosen.
            dlgExportProfile.FileName = profile.ProfileName + ".fbp";
            dlgExportProfile.Tag = profile;
            dlgExportProfile.Title = "Export Profile " + profile.ProfileName;

            dlgExportProfile.ShowDialog(m_frmProfileConfig);
        }

        private void dlgExportProfile_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ExportProfile((Profile)dlgExportProfile.Tag, new FileInfo(dlgExportProfile.FileName));
        }

        private void ExportProfile(Profile profile, FileInfo exportLocation)
        {
            // Runs before the existence check and the copy, so the copy is taken after the save.
            profile.SaveSettings();

            FileInfo sourceFile = new FileInfo(profile.IniParser.Path);

            if (!sourceFile.Exists)
            {
                MessageBox.Show("The profile file for " + profile.ProfileName + " does not exist.", "Telsalia",
                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Declining the overwrite leaves the existing file untouched and reports nothing.
            if (exportLocation.Exists)
            {
                if (MessageBox.Show("The file " + exportLocation.Name + " already exists.  Do you want to overwrite it?", "Telsalia",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    sourceFile.CopyTo(exportLocation.FullName, true);
                }
                else
                    return;
            }
            else
            {
                sourceFile.CopyTo(exportLocation.FullName, false);
            }

            MessageBox.Show("The profile " + profile.ProfileName + " was successfully exported to " + exportLocation.Name + ".", "Telsalia",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        /****************
         * UI EVENTS
         ***************/

        #region MnuEvents

        private void mnuProfileNew_Click(object sender, EventArgs e)
        {
            // The cast is needed because Show is called with the field's static type, which is
            // already frmProfileConfiguration, so it has no effect on the result.
            m_frmProfileConfig = (frmProfileConfiguration)Show(m_frmProfileConfig);
            m_frmProfileConfig.NewProfile();
        }

        private void mnuProfileOpen_Click(object sender, EventArgs e)
        {
            // Also bound to Windows > Open Window in the designer, so both menu items open the
            // same form.
            m_frmOpenProfile = Show(m_frmOpenProfile);
        }

        private void mnuProfileClose_Click(object sender, EventArgs e)
        {
            // The loop ends after the first match, so at most one window is closed.
            foreach (var v in MdiChildren)
            {
                // Exact type match, so only the active frmProfile child is closed.
                if ((v.GetType()).Equals(typeof(frmProfile)) && v == ActiveMdiChild)
                {
                    v.Close();
                    return;
                }
            }
        }

        private void mnuGlobalManage_Click(object sender, EventArgs e)
        {
            m_frmGlobalConfig = Show(m_frmGlobalConfig);
        }

        private void mnuProfileManage_Click(object sender, EventArgs e)
        {
            m_frmProfileConfig = Show(m_frmProfileConfig);
        }

        private void mnuUsersManage_Click(object sender, EventArgs e)
        {
            m_frmUserEntryManager = Show(m_frmUserEntryManager);
        }

        private void mnuCmdsManage_Click(object sender, EventArgs e)
        {
            m_frmCommandManager = Show(m_frmCommandManager);
        }

        private void mnuFlagsManage_Click(object sender, EventArgs e)
        {
            m_frmFlagsManager = Show(m_frmFlagsManager);
        }

        private void mnuCDKeysManage_Click(object sender, EventArgs e)
        {
            m_frmCDKeyManager = Show(m_frmCDKeyManager);
        }

        private void mnuViewLogs_Click(object sender, EventArgs e)
        {
            m_frmLogViewer = Show(m_frmLogViewer);
        }

        /// <summary>
        /// Shared with the tray menu's Exit item; closing the form raises FormClosing, which stops
        /// the script output window.
        /// </summary>
        private void mnuFileExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mnuScriptsOutput_Click(object sender, EventArgs e)
        {
            m_frmScriptOutput = Show(m_frmScriptOutput);
        }

        private void mnuScriptsReload_Click(object sender, EventArgs e)
        {
            m_frmScriptOutput.ReloadScripts();
        }

        private void mnuToolsMinimize_Click(object sender, EventArgs e)
        {
            HideInTray();
        }

        private void mnuToolsPackets_Click(object sender, EventArgs e)
        {
            // Only flips the flag and its check mark; other code reads it through ShowPackets.
            m_ShowPackets = !m_ShowPackets;
            mnuToolsPackets.Checked = ShowPackets;
        }

        private void mnuToolsReloadCommands_Click(object sender, EventArgs e)
        {
            CommandControl.Reload();
        }

        private void mnuToolsReloadUsers_Click(object sender, EventArgs e)
        {
            UserEntryControl.Reload();
        }

        private void mnuWindowCasc_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.Cascade);
        }

        private void mnuWindowTileV_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileVertical);
        }

        private void mnuWindowTileH_Click(object sender, EventArgs e)
        {
            LayoutMdi(MdiLayout.TileHorizontal);
        }

        private void mnuWindowCloseAll_Click(object sender, EventArgs e)
        {
            // MdiChildren returns an array, so closing children while looping does not change the
            // sequence being walked. When StyleChoice is 2 the form is not an MDI container and
            // this closes nothing.
            foreach (var v in MdiChildren)
            {
                v.Close();
            }
        }

        private void mnuHelpDocs_Click(object sender, EventArgs e)
        {
            // The path is built from the process's current working directory.
            OpenDocument(Path.Combine(Environment.CurrentDirectory, "readme.txt"));
        }

        private void mnuHelpOnline_Click(object sender, EventArgs e)
        {
            OpenDocument("http://telsalia.example/");
        }

        /// <summary>
        /// Opens a file or address with the system's opener. Mono hands neither to the desktop's
        /// opener, so there xdg-open is asked directly.
        /// </summary>
        internal static void OpenDocument(string target)
        {
            try
            {
                System.Diagnostics.Process.Start(target);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // The target is wrapped in double quotes so a path with spaces reaches xdg-open as
                // one argument; an error from this second call is not caught here.
                System.Diagnostics.Process.Start("xdg-open", "\"" + target + "\"");
            }
        }

        private void mnuHelpAbout_Click(object sender, EventArgs e)
        {
            frmAbout about = new frmAbout();
            about.ShowDialog();
        }

        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            RestoreFromTray();
        }

        private void mnuNotifyRestore_Click(object sender, EventArgs e)
        {
            RestoreFromTray();
        }

        #endregion

        /******************
         * Accessors
         *****************/

        #region Accessors
        public bool ShowPackets
        {
            get
            {
                return m_ShowPackets;
            }
        }

        /// <summary>
        /// Read once from StyleChoice in the constructor and never changed afterwards, so MakeChild
        /// and OpenProfile see the same style for the whole session.
        /// </summary>
        public int WindowStyle
        {
            get
            {
                return m_WindowStyle;
            }
        }

        public frmScriptOutput ScriptOutput
        {
            get
            {
                return m_frmScriptOutput;
            }
        }
        #endregion

        /******************
         * Local Data
         *****************/

        #region LocalData
        private frmProfileConfiguration m_frmProfileConfig;
        /// <summary>
        /// Tool windows are created lazily through Show&lt;T&gt; and kept here for reuse; each
        /// field stays null until its menu item is first used.
        /// </summary>
        private frmGlobalConfiguration m_frmGlobalConfig;
        private frmUserEntryManager m_frmUserEntryManager;
        private frmCommandManager m_frmCommandManager;
        private frmFlagsManager m_frmFlagsManager;
        private frmCDKeyManager m_frmCDKeyManager;
        private frmOpenProfile m_frmOpenProfile;
        private frmScriptOutput m_frmScriptOutput;
        private frmLogViewer m_frmLogViewer;
        private bool m_ShowPackets;
        private int m_WindowStyle;
        /// <summary>
        /// Window bounds and state recorded by HideInTray (and first set in the constructor), which
        /// RestoreFromTray applies again.
        /// </summary>
        private int m_LastPositionL;
        private int m_LastPositionT;
        private int m_LastPositionW;
        private int m_LastPositionH;
        private FormWindowState m_LastState;
        #endregion

        /*******************
         * Forms & Childs
         ******************/

        #region FormsChilds

        //Show Child Instance
        private T Show<T>(T frm) where T : Form, new()
        {
            // A form that was closed reports Created as false, so closing a tool window and
            // choosing its menu item again makes a new instance. Callers must store the return
            // value back in their field, as every caller here does.
            if (frm == null || !frm.Created)
            {
                frm = new T();
                MakeChild(frm);
                frm.Show();
            }
            else
            {
                frm.Show();
                frm.Focus();
            }
            return frm;
        }

        //Sets a Form's MdiParent if in Mdi mode
        private void MakeChild(Form frm)
        {
            // Only forms whose exact type is frmProfile become MDI children when StyleChoice is 0
            // or 1; every other form stays top-level, and with style 2 nothing is attached.
            switch (WindowStyle)
            {
                case (0):
                case (1):
                default:
                    if (frm.GetType() == typeof(frmProfile))
                    {
                        frm.MdiParent = this;
                    }
                    break;
                case (2):
                    break;

            }
        }

        public void OpenProfile(string profileName)
        {
            Profile profile = ProfileControl.GetProfile(profileName);
            // Marks the profile as open before its window is built, so that state is already set
            // when the window initializes.
            profile.Open = true;
            frmProfile prof = new frmProfile(profile);

            switch (WindowStyle)
            {
                case (0):
                    break;
                case (1):
                    // In tabbed style each profile fills the MDI area and cannot be minimized or
                    // restored on its own, so switching happens only through the tab strip.
                    prof.WindowState = FormWindowState.Maximized;
                    prof.MaximizeBox = false;
                    prof.MinimizeBox = false;
                    break;
                case (2):
                    break;
            }

            MakeChild(prof);

            // A stored profile state of 3 opens the profile hidden and lists it under Tools > Show
            // Hidden Profiles. Initialize runs afterwards in both cases, so a hidden profile is
            // still initialized.
            if (prof.Profile.GetSetting("General", "State").ToInteger(0) != 3)
            {
                prof.Show();
            }
            else
            {
                HideProfile(prof);
            }

            prof.Initialize();
        }

        public void EditProfile(Profile profile)
        {
            m_frmProfileConfig = Show(m_frmProfileConfig);
            m_frmProfileConfig.EditProfile(profile);
        }

        public void RefreshRtbs()
        {
            // Only MDI children are refreshed, so when StyleChoice is 2 the profile windows are
            // not reached.
            foreach (var v in MdiChildren)
            {
                if ((v.GetType()).Equals(typeof(frmProfile)))
                {
                    (v as frmProfile).RefreshRtb();
                }
            }
        }
        #endregion
        
        /*****************
         * Hide In Tray
         ****************/

        #region HideInTray

        //Tray Hiding
        private void HideInTray()
        {
            // The bounds are recorded before Hide so RestoreFromTray can put the window back in
            // place.
            m_LastState = this.WindowState;
            m_LastPositionL = this.Left;
            m_LastPositionT = this.Top;
            m_LastPositionW = this.Width;
            m_LastPositionH = this.Height;
            this.notifyIcon.Visible = true;
            // NotifyIcon.Text accepts at most 63 characters.
            this.notifyIcon.Text = Text.Length > 63 ? Text.Substring(0, 63) : Text;
            Hide();
        }

        private void RestoreFromTray()
        {
            Location = new System.Drawing.Point(m_LastPositionL, m_LastPositionT);
            Size = new System.Drawing.Size(m_LastPositionW, m_LastPositionH);
            // The state is set after the bounds, so a window that was maximized comes back
            // maximized, and its normal bounds are the ones recorded before it was hidden.
            WindowState = m_LastState;
            this.notifyIcon.Visible = false;
            Show();
        }

        #endregion

        /********************
         * Hide In Profile
         *******************/

        #region HideInProfile

        private delegate void EventDelegate(object sender, EventArgs e);

        public void HideProfile(frmProfile form)
        {
            if (form == null) { return; }

            //Add to list
            this.mnuToolsUnhideEmpty.Visible = false;
            // One item is added per call, so hiding the same window twice lists it twice.
            var mnuToolsUnhideItem = new ToolStripMenuItem(form.Profile.ProfileName);

            // The handler captures this menu item and form, so a click removes exactly its own
            // entry and shows that profile again.
            mnuToolsUnhideItem.Click += new EventHandler(new EventDelegate((sender, e) =>
            {
                //Remove from List
                this.mnuToolsUnhide.DropDownItems.Remove(mnuToolsUnhideItem);
                // A count of 1 means only the placeholder is left, so it is shown again.
                if (this.mnuToolsUnhide.DropDownItems.Count == 1)
                {
                    this.mnuToolsUnhideEmpty.Visible = true;
                }
                form.Show();
                form.RefreshRtb();
            }).Invoke);

            this.mnuToolsUnhide.DropDownItems.Add(mnuToolsUnhideItem);

            //Hide form
            if(form.Visible)
            {
                form.Hide();
            }
        }
        #endregion

        /************************
         * Mdi Startup Position
         ***********************/

        #region SaveMDIParentPosition

        private void frmMain_ResizeEnd(object sender, EventArgs e)
        {
            // The bounds are saved only in Normal state and only when PositionChoice is 1; with
            // choice 2 the constructor uses the stored bounds but this handler never writes them.
            if (WindowState == FormWindowState.Normal && ProfileControl.Global.GetSetting("StartUp", "PositionChoice").ToInteger(0) == 1)
            {
                ProfileControl.Global.SetSetting("StartUp", "PositionL", Left);
                ProfileControl.Global.SetSetting("StartUp", "PositionT", Top);
                ProfileControl.Global.SetSetting("StartUp", "PositionW", Width);
                ProfileControl.Global.SetSetting("StartUp", "PositionH", Height);
                // Writes the global settings at the end of every resize or move that meets the
                // condition above.
                ProfileControl.Global.SaveSettings();
            }
        }
        #endregion
    }
}
