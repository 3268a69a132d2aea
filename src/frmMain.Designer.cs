using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Telsalia.Profiles;
using Telsalia.Interface;
using Telsalia.Interaction;
using Telsalia.Properties;

namespace Telsalia
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.menu = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuProfileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuProfileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuProfileClose = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuGlobalManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuProfileManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuUsersManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCmdsManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFlagsManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCDKeysManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuViewLogs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuScripts = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuScriptsOutput = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuScriptsReload = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuScriptsManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuScriptsGet = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuScriptsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuScriptsEmpty = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsPackets = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuToolsReload = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsReloadCommands = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsReloadUsers = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuToolsMinimize = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsUnhide = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsUnhideEmpty = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWindowOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWindowCasc = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWindowTileV = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWindowTileH = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWindowCloseAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpDocs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpOnline = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tip = new System.Windows.Forms.ToolTip(this.components);
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.mnuNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuNotifyRestore = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNotifySeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuNotifyExit = new System.Windows.Forms.ToolStripMenuItem();
            this.lblStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.status = new System.Windows.Forms.StatusStrip();
            this.dlgImportProfile = new System.Windows.Forms.OpenFileDialog();
            this.dlgExportProfile = new System.Windows.Forms.SaveFileDialog();
            this.tabs = new Telsalia.Interface.MdiTabStrip();
            this.menu.SuspendLayout();
            this.mnuNotify.SuspendLayout();
            this.status.SuspendLayout();
            this.SuspendLayout();
            // 
            // menu
            // 
            this.menu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuScripts,
            this.mnuTools,
            this.mnuWindow,
            this.mnuHelp});
            this.menu.Location = new System.Drawing.Point(0, 0);
            this.menu.MdiWindowListItem = this.mnuWindow;
            this.menu.Name = "menu";
            this.menu.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.menu.Size = new System.Drawing.Size(1200, 26);
            this.menu.TabIndex = 0;
            this.menu.Text = "MenuStrip";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuProfileNew,
            this.mnuProfileOpen,
            this.mnuProfileClose,
            this.mnuFileSeparator1,
            this.mnuGlobalManage,
            this.mnuProfileManage,
            this.mnuUsersManage,
            this.mnuCmdsManage,
            this.mnuFlagsManage,
            this.mnuCDKeysManage,
            this.mnuViewLogs,
            this.mnuFileSeparator2,
            this.mnuFileExit});
            this.mnuFile.ImageTransparentColor = System.Drawing.SystemColors.ActiveBorder;
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(40, 22);
            this.mnuFile.Text = "&File";
            // 
            // mnuProfileNew
            // 
            this.mnuProfileNew.Image = ((System.Drawing.Image)(resources.GetObject("mnuProfileNew.Image")));
            this.mnuProfileNew.ImageTransparentColor = System.Drawing.Color.Black;
            this.mnuProfileNew.Name = "mnuProfileNew";
            this.mnuProfileNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.mnuProfileNew.Size = new System.Drawing.Size(251, 22);
            this.mnuProfileNew.Text = "&New Profile";
            this.mnuProfileNew.Click += new System.EventHandler(this.mnuProfileNew_Click);
            // 
            // mnuProfileOpen
            // 
            this.mnuProfileOpen.Image = ((System.Drawing.Image)(resources.GetObject("mnuProfileOpen.Image")));
            this.mnuProfileOpen.ImageTransparentColor = System.Drawing.Color.Black;
            this.mnuProfileOpen.Name = "mnuProfileOpen";
            this.mnuProfileOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.mnuProfileOpen.Size = new System.Drawing.Size(251, 22);
            this.mnuProfileOpen.Text = "&Open Profile";
            this.mnuProfileOpen.Click += new System.EventHandler(this.mnuProfileOpen_Click);
            // 
            // mnuProfileClose
            // 
            this.mnuProfileClose.Name = "mnuProfileClose";
            this.mnuProfileClose.Size = new System.Drawing.Size(251, 22);
            this.mnuProfileClose.Text = "&Close Profile";
            this.mnuProfileClose.Click += new System.EventHandler(this.mnuProfileClose_Click);
            // 
            // mnuFileSeparator1
            // 
            this.mnuFileSeparator1.Name = "mnuFileSeparator1";
            this.mnuFileSeparator1.Size = new System.Drawing.Size(248, 6);
            // 
            // mnuGlobalManage
            // 
            this.mnuGlobalManage.Name = "mnuGlobalManage";
            this.mnuGlobalManage.Size = new System.Drawing.Size(251, 22);
            this.mnuGlobalManage.Text = "Configure &Global Settings";
            this.mnuGlobalManage.Click += new System.EventHandler(this.mnuGlobalManage_Click);
            // 
            // mnuProfileManage
            // 
            this.mnuProfileManage.Name = "mnuProfileManage";
            this.mnuProfileManage.Size = new System.Drawing.Size(251, 22);
            this.mnuProfileManage.Text = "Configure &Profiles";
            this.mnuProfileManage.Click += new System.EventHandler(this.mnuProfileManage_Click);
            // 
            // mnuUsersManage
            // 
            this.mnuUsersManage.Name = "mnuUsersManage";
            this.mnuUsersManage.Size = new System.Drawing.Size(251, 22);
            this.mnuUsersManage.Text = "Manage &Users";
            this.mnuUsersManage.Click += new System.EventHandler(this.mnuUsersManage_Click);
            // 
            // mnuCmdsManage
            // 
            this.mnuCmdsManage.Name = "mnuCmdsManage";
            this.mnuCmdsManage.Size = new System.Drawing.Size(251, 22);
            this.mnuCmdsManage.Text = "&Manage Commands";
            this.mnuCmdsManage.Click += new System.EventHandler(this.mnuCmdsManage_Click);
            // 
            // mnuFlagsManage
            // 
            this.mnuFlagsManage.Name = "mnuFlagsManage";
            this.mnuFlagsManage.Size = new System.Drawing.Size(251, 22);
            this.mnuFlagsManage.Text = "Manage &Flags";
            this.mnuFlagsManage.Click += new System.EventHandler(this.mnuFlagsManage_Click);
            // 
            // mnuCDKeysManage
            // 
            this.mnuCDKeysManage.Name = "mnuCDKeysManage";
            this.mnuCDKeysManage.Size = new System.Drawing.Size(251, 22);
            this.mnuCDKeysManage.Text = "Manage CD-&Keys";
            this.mnuCDKeysManage.Click += new System.EventHandler(this.mnuCDKeysManage_Click);
            // 
            // mnuViewLogs
            // 
            this.mnuViewLogs.Name = "mnuViewLogs";
            this.mnuViewLogs.Size = new System.Drawing.Size(251, 22);
            this.mnuViewLogs.Text = "View &Logs";
            this.mnuViewLogs.Click += new System.EventHandler(this.mnuViewLogs_Click);
            // 
            // mnuFileSeparator2
            // 
            this.mnuFileSeparator2.Name = "mnuFileSeparator2";
            this.mnuFileSeparator2.Size = new System.Drawing.Size(248, 6);
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.Size = new System.Drawing.Size(251, 22);
            this.mnuFileExit.Text = "E&xit";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuScripts
            // 
            this.mnuScripts.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuScriptsOutput,
            this.mnuScriptsReload,
            this.mnuScriptsManage,
            this.mnuScriptsGet,
            this.mnuScriptsSeparator1,
            this.mnuScriptsEmpty});
            this.mnuScripts.Name = "mnuScripts";
            this.mnuScripts.Size = new System.Drawing.Size(62, 22);
            this.mnuScripts.Text = "&Scripts";
            // 
            // mnuScriptsOutput
            // 
            this.mnuScriptsOutput.Name = "mnuScriptsOutput";
            this.mnuScriptsOutput.Size = new System.Drawing.Size(231, 22);
            this.mnuScriptsOutput.Text = "&Script Output Window";
            this.mnuScriptsOutput.Click += new System.EventHandler(this.mnuScriptsOutput_Click);
            // 
            // mnuScriptsReload
            // 
            this.mnuScriptsReload.Name = "mnuScriptsReload";
            this.mnuScriptsReload.Size = new System.Drawing.Size(231, 22);
            this.mnuScriptsReload.Text = "&Reload Scripts";
            this.mnuScriptsReload.Click += new System.EventHandler(this.mnuScriptsReload_Click);
            // 
            // mnuScriptsManage
            // 
            this.mnuScriptsManage.Name = "mnuScriptsManage";
            this.mnuScriptsManage.Size = new System.Drawing.Size(231, 22);
            this.mnuScriptsManage.Text = "&Manage Scripts";
            // 
            // mnuScriptsGet
            // 
            this.mnuScriptsGet.Name = "mnuScriptsGet";
            this.mnuScriptsGet.Size = new System.Drawing.Size(231, 22);
            this.mnuScriptsGet.Text = "&Get Script";
            // 
            // mnuScriptsSeparator1
            // 
            this.mnuScriptsSeparator1.Name = "mnuScriptsSeparator1";
            this.mnuScriptsSeparator1.Size = new System.Drawing.Size(228, 6);
            // 
            // mnuScriptsEmpty
            // 
            this.mnuScriptsEmpty.Enabled = false;
            this.mnuScriptsEmpty.Name = "mnuScriptsEmpty";
            this.mnuScriptsEmpty.Size = new System.Drawing.Size(231, 22);
            this.mnuScriptsEmpty.Text = "(no scripts loaded)";
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolsPackets,
            this.mnuToolsSeparator1,
            this.mnuToolsReload,
            this.mnuToolsSeparator2,
            this.mnuToolsMinimize,
            this.mnuToolsUnhide});
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Size = new System.Drawing.Size(55, 22);
            this.mnuTools.Text = "&Tools";
            // 
            // mnuToolsPackets
            // 
            this.mnuToolsPackets.Name = "mnuToolsPackets";
            this.mnuToolsPackets.Size = new System.Drawing.Size(224, 22);
            this.mnuToolsPackets.Text = "&Display Packets";
            this.mnuToolsPackets.Click += new System.EventHandler(this.mnuToolsPackets_Click);
            // 
            // mnuToolsSeparator1
            // 
            this.mnuToolsSeparator1.Name = "mnuToolsSeparator1";
            this.mnuToolsSeparator1.Size = new System.Drawing.Size(221, 6);
            // 
            // mnuToolsReload
            // 
            this.mnuToolsReload.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolsReloadCommands,
            this.mnuToolsReloadUsers});
            this.mnuToolsReload.Name = "mnuToolsReload";
            this.mnuToolsReload.Size = new System.Drawing.Size(224, 22);
            this.mnuToolsReload.Text = "&Reload";
            // 
            // mnuToolsReloadCommands
            // 
            this.mnuToolsReloadCommands.Name = "mnuToolsReloadCommands";
            this.mnuToolsReloadCommands.Size = new System.Drawing.Size(190, 22);
            this.mnuToolsReloadCommands.Text = "&Commands File";
            this.mnuToolsReloadCommands.Click += new System.EventHandler(this.mnuToolsReloadCommands_Click);
            // 
            // mnuToolsReloadUsers
            // 
            this.mnuToolsReloadUsers.Name = "mnuToolsReloadUsers";
            this.mnuToolsReloadUsers.Size = new System.Drawing.Size(190, 22);
            this.mnuToolsReloadUsers.Text = "&Users File";
            this.mnuToolsReloadUsers.Click += new System.EventHandler(this.mnuToolsReloadUsers_Click);
            // 
            // mnuToolsSeparator2
            // 
            this.mnuToolsSeparator2.Name = "mnuToolsSeparator2";
            this.mnuToolsSeparator2.Size = new System.Drawing.Size(221, 6);
            // 
            // mnuToolsMinimize
            // 
            this.mnuToolsMinimize.Name = "mnuToolsMinimize";
            this.mnuToolsMinimize.Size = new System.Drawing.Size(224, 22);
            this.mnuToolsMinimize.Text = "&Minimize to Tray";
            this.mnuToolsMinimize.Click += new System.EventHandler(this.mnuToolsMinimize_Click);
            // 
            // mnuToolsUnhide
            // 
            this.mnuToolsUnhide.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolsUnhideEmpty});
            this.mnuToolsUnhide.Name = "mnuToolsUnhide";
            this.mnuToolsUnhide.Size = new System.Drawing.Size(224, 22);
            this.mnuToolsUnhide.Text = "Show &Hidden Profiles";
            // 
            // mnuToolsUnhideEmpty
            // 
            this.mnuToolsUnhideEmpty.Enabled = false;
            this.mnuToolsUnhideEmpty.Name = "mnuToolsUnhideEmpty";
            this.mnuToolsUnhideEmpty.Size = new System.Drawing.Size(216, 22);
            this.mnuToolsUnhideEmpty.Text = "(no profiles hidden)";
            // 
            // mnuWindow
            // 
            this.mnuWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuWindowOpen,
            this.mnuWindowCasc,
            this.mnuWindowTileV,
            this.mnuWindowTileH,
            this.mnuWindowCloseAll});
            this.mnuWindow.Name = "mnuWindow";
            this.mnuWindow.Size = new System.Drawing.Size(77, 22);
            this.mnuWindow.Text = "&Windows";
            // 
            // mnuWindowOpen
            // 
            this.mnuWindowOpen.Name = "mnuWindowOpen";
            this.mnuWindowOpen.Size = new System.Drawing.Size(181, 22);
            this.mnuWindowOpen.Text = "&Open Window";
            this.mnuWindowOpen.Click += new System.EventHandler(this.mnuProfileOpen_Click);
            // 
            // mnuWindowCasc
            // 
            this.mnuWindowCasc.Name = "mnuWindowCasc";
            this.mnuWindowCasc.Size = new System.Drawing.Size(181, 22);
            this.mnuWindowCasc.Text = "&Cascade";
            this.mnuWindowCasc.Click += new System.EventHandler(this.mnuWindowCasc_Click);
            // 
            // mnuWindowTileV
            // 
            this.mnuWindowTileV.Name = "mnuWindowTileV";
            this.mnuWindowTileV.Size = new System.Drawing.Size(181, 22);
            this.mnuWindowTileV.Text = "Tile &Vertical";
            this.mnuWindowTileV.Click += new System.EventHandler(this.mnuWindowTileV_Click);
            // 
            // mnuWindowTileH
            // 
            this.mnuWindowTileH.Name = "mnuWindowTileH";
            this.mnuWindowTileH.Size = new System.Drawing.Size(181, 22);
            this.mnuWindowTileH.Text = "Tile &Horizontal";
            this.mnuWindowTileH.Click += new System.EventHandler(this.mnuWindowTileH_Click);
            // 
            // mnuWindowCloseAll
            // 
            this.mnuWindowCloseAll.Name = "mnuWindowCloseAll";
            this.mnuWindowCloseAll.Size = new System.Drawing.Size(181, 22);
            this.mnuWindowCloseAll.Text = "C&lose All";
            this.mnuWindowCloseAll.Click += new System.EventHandler(this.mnuWindowCloseAll_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpDocs,
            this.mnuHelpOnline,
            this.mnuHelpSeparator1,
            this.mnuHelpAbout});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(48, 22);
            this.mnuHelp.Text = "&Help";
            // 
            // mnuHelpDocs
            // 
            this.mnuHelpDocs.Name = "mnuHelpDocs";
            this.mnuHelpDocs.ShortcutKeys = System.Windows.Forms.Keys.F1;
            this.mnuHelpDocs.Size = new System.Drawing.Size(273, 22);
            this.mnuHelpDocs.Text = "&Readme";
            this.mnuHelpDocs.Click += new System.EventHandler(this.mnuHelpDocs_Click);
            // 
            // mnuHelpOnline
            // 
            this.mnuHelpOnline.Name = "mnuHelpOnline";
            this.mnuHelpOnline.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F1)));
            this.mnuHelpOnline.Size = new System.Drawing.Size(273, 22);
            this.mnuHelpOnline.Text = "&Google Code Online";
            this.mnuHelpOnline.Click += new System.EventHandler(this.mnuHelpOnline_Click);
            // 
            // mnuHelpSeparator1
            // 
            this.mnuHelpSeparator1.Name = "mnuHelpSeparator1";
            this.mnuHelpSeparator1.Size = new System.Drawing.Size(270, 6);
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Name = "mnuHelpAbout";
            this.mnuHelpAbout.Size = new System.Drawing.Size(273, 22);
            this.mnuHelpAbout.Text = "&About Telsalia...";
            this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.BalloonTipTitle = "Telsalia";
            this.notifyIcon.ContextMenuStrip = this.mnuNotify;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Telsalia";
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // mnuNotify
            // 
            this.mnuNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuNotifyRestore,
            this.mnuNotifySeparator1,
            this.mnuNotifyExit});
            this.mnuNotify.Name = "notifyContextMenu";
            this.mnuNotify.Size = new System.Drawing.Size(146, 54);
            // 
            // mnuNotifyRestore
            // 
            this.mnuNotifyRestore.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.mnuNotifyRestore.Name = "mnuNotifyRestore";
            this.mnuNotifyRestore.Size = new System.Drawing.Size(145, 22);
            this.mnuNotifyRestore.Text = "&Restore";
            this.mnuNotifyRestore.Click += new System.EventHandler(this.mnuNotifyRestore_Click);
            // 
            // mnuNotifySeparator1
            // 
            this.mnuNotifySeparator1.Name = "mnuNotifySeparator1";
            this.mnuNotifySeparator1.Size = new System.Drawing.Size(142, 6);
            // 
            // mnuNotifyExit
            // 
            this.mnuNotifyExit.Name = "mnuNotifyExit";
            this.mnuNotifyExit.Size = new System.Drawing.Size(145, 22);
            this.mnuNotifyExit.Text = "&Exit";
            this.mnuNotifyExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(49, 18);
            this.lblStatus.Text = "Status";
            // 
            // status
            // 
            this.status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblStatus});
            this.status.Location = new System.Drawing.Point(0, 584);
            this.status.Name = "status";
            this.status.Padding = new System.Windows.Forms.Padding(1, 0, 19, 0);
            this.status.Size = new System.Drawing.Size(1200, 23);
            this.status.TabIndex = 2;
            this.status.Text = "StatusStrip";
            // 
            // dlgImportProfile
            // 
            this.dlgImportProfile.DefaultExt = "fbp";
            this.dlgImportProfile.FileName = "profile.fbp";
            this.dlgImportProfile.Filter = "Telsalia Profiles|*.fbp";
            this.dlgImportProfile.Multiselect = true;
            this.dlgImportProfile.Title = "Select a Telsalia Profile to Import";
            this.dlgImportProfile.FileOk += new System.ComponentModel.CancelEventHandler(this.dlgImportProfile_FileOk);
            // 
            // dlgExportProfile
            // 
            this.dlgExportProfile.DefaultExt = "fbp";
            this.dlgExportProfile.Filter = "Telsalia Profiles|*.fbp";
            this.dlgExportProfile.Title = "Export this Profile To";
            this.dlgExportProfile.FileOk += new System.ComponentModel.CancelEventHandler(this.dlgExportProfile_FileOk);
            // 
            // tabs
            // 
            this.tabs.ActiveBorderColor = System.Drawing.SystemColors.ButtonHighlight;
            this.tabs.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tabs.InactiveBorderColor = System.Drawing.SystemColors.ButtonShadow;
            this.tabs.InactiveForeColor = System.Drawing.SystemColors.ControlText;
            this.tabs.Location = new System.Drawing.Point(0, 26);
            this.tabs.Name = "tabs";
            this.tabs.SelectedTab = null;
            this.tabs.Size = new System.Drawing.Size(1200, 25);
            this.tabs.TabIndex = 4;
            this.tabs.Text = "mdiTabStrip1";
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.ClientSize = new System.Drawing.Size(1200, 607);
            this.Controls.Add(this.tabs);
            this.Controls.Add(this.menu);
            this.Controls.Add(this.status);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.menu;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmMain";
            this.Text = "Telsalia - %v by Alex Doe and Sam Roe";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.ResizeEnd += new System.EventHandler(this.frmMain_ResizeEnd);
            this.menu.ResumeLayout(false);
            this.menu.PerformLayout();
            this.mnuNotify.ResumeLayout(false);
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
            
        #endregion

        private System.Windows.Forms.MenuStrip menu;
        private System.Windows.Forms.ToolStripSeparator mnuFileSeparator1;
        private System.Windows.Forms.ToolStripSeparator mnuFileSeparator2;
        private System.Windows.Forms.ToolStripSeparator mnuHelpSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem mnuWindowTileH;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuProfileNew;
        private System.Windows.Forms.ToolStripMenuItem mnuProfileOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ToolStripMenuItem mnuTools;
        private System.Windows.Forms.ToolStripMenuItem mnuWindow;
        private System.Windows.Forms.ToolStripMenuItem mnuWindowOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuWindowCasc;
        private System.Windows.Forms.ToolStripMenuItem mnuWindowTileV;
        private System.Windows.Forms.ToolStripMenuItem mnuWindowCloseAll;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpOnline;
        private System.Windows.Forms.ToolTip tip;
        private System.Windows.Forms.ToolStripMenuItem mnuProfileManage;
        private System.Windows.Forms.NotifyIcon notifyIcon;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsMinimize;
        private System.Windows.Forms.ContextMenuStrip mnuNotify;
        private System.Windows.Forms.ToolStripMenuItem mnuNotifyRestore;
        private System.Windows.Forms.ToolStripSeparator mnuNotifySeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuNotifyExit;
        private System.Windows.Forms.ToolStripMenuItem mnuProfileClose;
        private System.Windows.Forms.ToolStripMenuItem mnuUsersManage;
        private System.Windows.Forms.ToolStripMenuItem mnuCmdsManage;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpDocs;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsPackets;
        private System.Windows.Forms.ToolStripMenuItem mnuGlobalManage;
        private System.Windows.Forms.ToolStripStatusLabel lblStatus;
        private System.Windows.Forms.StatusStrip status;
        private System.Windows.Forms.ToolStripMenuItem mnuScripts;
        private System.Windows.Forms.ToolStripMenuItem mnuScriptsOutput;
        private Telsalia.Interface.MdiTabStrip tabs;
        private System.Windows.Forms.ToolStripMenuItem mnuScriptsManage;
        private System.Windows.Forms.ToolStripMenuItem mnuScriptsGet;
        private System.Windows.Forms.ToolStripSeparator mnuScriptsSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnuScriptsEmpty;
        private System.Windows.Forms.OpenFileDialog dlgImportProfile;
        private System.Windows.Forms.SaveFileDialog dlgExportProfile;
        private System.Windows.Forms.ToolStripMenuItem mnuScriptsReload;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsReload;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsReloadCommands;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsReloadUsers;
        private System.Windows.Forms.ToolStripMenuItem mnuFlagsManage;
        private System.Windows.Forms.ToolStripMenuItem mnuCDKeysManage;
        private System.Windows.Forms.ToolStripMenuItem mnuViewLogs;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsUnhide;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsUnhideEmpty;
        private System.Windows.Forms.ToolStripSeparator mnuToolsSeparator1;
        private System.Windows.Forms.ToolStripSeparator mnuToolsSeparator2;
    }
}
