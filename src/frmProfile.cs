using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Telsalia.Interaction;
using Telsalia.Interface.Conversations;
using Telsalia.Interface.Users;
using Telsalia.Profiles;
using Telsalia.Protocol;

namespace Telsalia
{
    /// <summary>
    /// A profile's window: the chat view, the channel and friends lists, the send box, and the
    /// profile's connection.
    /// </summary>
    public class frmProfile : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip tools;
        private ToolStripButton btnConnect;
        private ToolStripButton btnDisconnect;
        private ToolStripButton btnHide;
        private ToolStripDropDownButton mnuChannels;
        private ToolStripSeparator mnuChannelsSeparator1;
        private ToolStripMenuItem mnuChannelsEmpty;
        private SplitContainer split;
        private RichTextBoxEx rtbChat;
        private TextBox txtSend;
        private SplitContainer splitLists;
        private Label lblChannel;
        private ListView lvChannel;
        private ColumnHeader columnName;
        private ColumnHeader columnPing;
        private ColumnHeader columnClan;
        private Label lblFriends;
        private ListView lvFriends;
        private ColumnHeader columnFriend;
        private ImageList imgProducts;
        private ToolTip tip;

        private Profile m_Profile;
        /// <summary>
        /// Stays null until Initialize runs; FormClosing checks for that.
        /// </summary>
        private BattleNetClient m_PacketThread;
        private Channel m_Channel;
        private Friends m_Friends;
        private List<ToolStripItem> m_QuickChannels = new List<ToolStripItem>();

        /// <summary>
        /// Used with Invoke so that members can be called from the connection's thread.
        /// </summary>
        private delegate void ProfileDelegate();

        public frmProfile(Profile profile)
        {
            m_Profile = profile;
            InitializeComponent();
            // Profile.GetForm finds this window by its title prefix "name - ".
            this.Text = profile.ProfileName + " - Offline";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tools = new ToolStrip();
            this.btnConnect = new ToolStripButton();
            this.btnDisconnect = new ToolStripButton();
            this.btnHide = new ToolStripButton();
            this.mnuChannels = new ToolStripDropDownButton();
            this.mnuChannelsSeparator1 = new ToolStripSeparator();
            this.mnuChannelsEmpty = new ToolStripMenuItem();
            this.split = new SplitContainer();
            this.rtbChat = new RichTextBoxEx();
            this.txtSend = new TextBox();
            this.splitLists = new SplitContainer();
            this.lblChannel = new Label();
            this.lvChannel = new ListView();
            this.columnName = new ColumnHeader();
            this.columnPing = new ColumnHeader();
            this.columnClan = new ColumnHeader();
            this.lblFriends = new Label();
            this.lvFriends = new ListView();
            this.columnFriend = new ColumnHeader();
            this.imgProducts = new ImageList(this.components);
            this.tip = new ToolTip(this.components);
            this.tools.SuspendLayout();
            this.split.Panel1.SuspendLayout();
            this.split.Panel2.SuspendLayout();
            this.split.SuspendLayout();
            this.splitLists.Panel1.SuspendLayout();
            this.splitLists.Panel2.SuspendLayout();
            this.splitLists.SuspendLayout();
            this.SuspendLayout();
            // 
            // tools
            // 
            this.tools.GripStyle = ToolStripGripStyle.Hidden;
            this.tools.Items.AddRange(new ToolStripItem[] {
            this.btnConnect,
            this.btnDisconnect,
            this.mnuChannels,
            this.btnHide});
            this.tools.Name = "tools";
            this.tools.TabIndex = 0;
            // 
            // btnConnect
            // 
            this.btnConnect.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Text = "&Connect";
            this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
            // 
            // btnDisconnect
            // 
            this.btnDisconnect.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnDisconnect.Name = "btnDisconnect";
            this.btnDisconnect.Text = "&Disconnect";
            this.btnDisconnect.Click += new EventHandler(this.btnDisconnect_Click);
            // 
            // mnuChannels
            // 
            this.mnuChannels.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.mnuChannels.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnuChannelsEmpty,
            this.mnuChannelsSeparator1});
            this.mnuChannels.Name = "mnuChannels";
            this.mnuChannels.Text = "C&hannels";
            // 
            // mnuChannelsEmpty
            // 
            this.mnuChannelsEmpty.Enabled = false;
            this.mnuChannelsEmpty.Name = "mnuChannelsEmpty";
            this.mnuChannelsEmpty.Text = "(no recent channels)";
            // 
            // btnHide
            // 
            this.btnHide.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.btnHide.Name = "btnHide";
            this.btnHide.Text = "H&ide";
            this.btnHide.Click += new EventHandler(this.btnHide_Click);
            // 
            // split
            // 
            this.split.Dock = DockStyle.Fill;
            this.split.FixedPanel = FixedPanel.Panel2;
            this.split.Name = "split";
            this.split.Panel1.Controls.Add(this.rtbChat);
            this.split.Panel1.Controls.Add(this.txtSend);
            this.split.Panel2.Controls.Add(this.splitLists);
            this.split.Size = new Size(760, 440);
            this.split.SplitterDistance = 540;
            this.split.TabIndex = 1;
            // 
            // rtbChat
            // 
            this.rtbChat.BackColor = Color.Black;
            this.rtbChat.BorderStyle = BorderStyle.None;
            this.rtbChat.Dock = DockStyle.Fill;
            this.rtbChat.ForeColor = Color.White;
            this.rtbChat.Name = "rtbChat";
            this.rtbChat.ReadOnly = true;
            this.rtbChat.TabStop = false;
            this.rtbChat.Text = "";
            // 
            // txtSend
            // 
            this.txtSend.BackColor = Color.Black;
            this.txtSend.Dock = DockStyle.Bottom;
            this.txtSend.ForeColor = Color.White;
            this.txtSend.Name = "txtSend";
            this.txtSend.TabIndex = 0;
            this.txtSend.KeyDown += new KeyEventHandler(this.txtSend_KeyDown);
            // 
            // splitLists
            // 
            this.splitLists.Dock = DockStyle.Fill;
            this.splitLists.Name = "splitLists";
            this.splitLists.Orientation = Orientation.Horizontal;
            this.splitLists.Panel1.Controls.Add(this.lvChannel);
            this.splitLists.Panel1.Controls.Add(this.lblChannel);
            this.splitLists.Panel2.Controls.Add(this.lvFriends);
            this.splitLists.Panel2.Controls.Add(this.lblFriends);
            this.splitLists.Size = new Size(216, 440);
            this.splitLists.SplitterDistance = 290;
            // 
            // lblChannel
            // 
            this.lblChannel.BackColor = Color.Blue;
            this.lblChannel.Dock = DockStyle.Top;
            this.lblChannel.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            this.lblChannel.ForeColor = Color.White;
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.Size = new Size(216, 20);
            this.lblChannel.Text = " - Offline - ";
            this.lblChannel.TextAlign = ContentAlignment.MiddleCenter;
            this.lblChannel.MouseEnter += new EventHandler(this.lblHeader_MouseEnter);
            // 
            // lvChannel
            // 
            this.lvChannel.BackColor = Color.Black;
            this.lvChannel.Columns.AddRange(new ColumnHeader[] {
            this.columnName,
            this.columnPing,
            this.columnClan});
            this.lvChannel.Dock = DockStyle.Fill;
            this.lvChannel.ForeColor = Color.White;
            this.lvChannel.FullRowSelect = true;
            this.lvChannel.HeaderStyle = ColumnHeaderStyle.None;
            this.lvChannel.Name = "lvChannel";
            this.lvChannel.ShowItemToolTips = true;
            this.lvChannel.SmallImageList = this.imgProducts;
            this.lvChannel.UseCompatibleStateImageBehavior = false;
            this.lvChannel.View = View.Details;
            this.columnName.Text = "Name";
            this.columnName.Width = 120;
            this.columnPing.Text = "Ping";
            this.columnPing.Width = 50;
            this.columnClan.Text = "Clan";
            this.columnClan.Width = 40;
            // 
            // lblFriends
            // 
            this.lblFriends.BackColor = Color.Blue;
            this.lblFriends.Dock = DockStyle.Top;
            this.lblFriends.Font = new Font(Control.DefaultFont, FontStyle.Bold);
            this.lblFriends.ForeColor = Color.White;
            this.lblFriends.Name = "lblFriends";
            this.lblFriends.Size = new Size(216, 20);
            this.lblFriends.Text = " - Offline - ";
            this.lblFriends.TextAlign = ContentAlignment.MiddleCenter;
            this.lblFriends.MouseEnter += new EventHandler(this.lblHeader_MouseEnter);
            // 
            // lvFriends
            // 
            this.lvFriends.BackColor = Color.Black;
            this.lvFriends.Columns.AddRange(new ColumnHeader[] {
            this.columnFriend});
            this.lvFriends.Dock = DockStyle.Fill;
            this.lvFriends.ForeColor = Color.White;
            this.lvFriends.FullRowSelect = true;
            this.lvFriends.HeaderStyle = ColumnHeaderStyle.None;
            this.lvFriends.Name = "lvFriends";
            this.lvFriends.ShowItemToolTips = true;
            this.lvFriends.SmallImageList = this.imgProducts;
            this.lvFriends.UseCompatibleStateImageBehavior = false;
            this.lvFriends.View = View.Details;
            this.columnFriend.Text = "Name";
            this.columnFriend.Width = 190;
            // 
            // imgProducts
            // 
            // One blank placeholder image for each product icon index (0 to 9).
            this.imgProducts.ImageSize = new Size(16, 16);
            for (int i = 0; i < 10; i++)
                this.imgProducts.Images.Add(new Bitmap(16, 16));
            // 
            // frmProfile
            // 
            this.ClientSize = new Size(760, 465);
            this.Controls.Add(this.split);
            this.Controls.Add(this.tools);
            this.Name = "frmProfile";
            this.FormClosing += new FormClosingEventHandler(this.frmProfile_FormClosing);
            this.tools.ResumeLayout(false);
            this.tools.PerformLayout();
            this.split.Panel1.ResumeLayout(false);
            this.split.Panel1.PerformLayout();
            this.split.Panel2.ResumeLayout(false);
            this.split.ResumeLayout(false);
            this.splitLists.Panel1.ResumeLayout(false);
            this.splitLists.Panel2.ResumeLayout(false);
            this.splitLists.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public Profile Profile { get { return m_Profile; } }
        public RichTextBoxEx RichTextBox { get { return rtbChat; } }
        public BattleNetClient PacketThread { get { return m_PacketThread; } }
        public Channel Channel { get { return m_Channel; } }
        public Friends Friends { get { return m_Friends; } }

        /// <summary>
        /// Returns null when no profile has that name.
        /// </summary>
        public static frmProfile GetForm(string profileName)
        {
            Profile profile = ProfileControl.GetProfile(profileName);
            return profile == null ? null : profile.GetForm();
        }

        /// <summary>
        /// The profile must not be null.
        /// </summary>
        public static frmProfile GetForm(Profile profile)
        {
            return profile.GetForm();
        }

        /// <summary>
        /// Starts the chat log, makes the lists and the connection, and connects.
        /// </summary>
        public void Initialize()
        {
            // A window opened hidden is shown and hidden again: the connection's thread needs its
            // handle, and Profile.GetForm finds only windows among the open forms.
            if (!Visible)
            {
                Show();
                Hide();
            }
            // Order matters: the lists and the client exist before the connection starts.
            // LoadQuickChannels calls Invoke, which needs the handle made above.
            rtbChat.Initialize(m_Profile.ProfileName);
            m_Channel = new Channel(this, lvChannel, lblChannel);
            m_Friends = new Friends(this, lvFriends, lblFriends);
            m_PacketThread = new BattleNetClient(this);
            LoadQuickChannels();
            m_PacketThread.Socket_Connect();
        }

        public void RefreshRtb()
        {
            rtbChat.RefreshText();
        }

        /// <summary>
        /// Puts the channel at the top of the recent channels in the Channels menu.
        /// </summary>
        public void AddRecentChannel(string name)
        {
            // Invoke runs the body on the UI thread and blocks the caller until it is done.
            Invoke(new ProfileDelegate(delegate()
            {
                foreach (ToolStripItem item in mnuChannels.DropDownItems)
                {
                    // Matching is exact and case-sensitive, so a channel is listed once, at the
                    // top. The break leaves the loop at once, since removing an item while the
                    // enumeration goes on would throw.
                    if (item.Tag as string == "recent" && item.Text == name)
                    {
                        mnuChannels.DropDownItems.Remove(item);
                        break;
                    }
                }
                // Once any recent channel is added, the placeholder stays hidden.
                mnuChannelsEmpty.Visible = false;
                ToolStripItem recent = new ToolStripMenuItem(name, null, mnuChannel_Click);
                recent.Tag = "recent";
                mnuChannels.DropDownItems.Insert(0, recent);
            }));
        }

        /// <summary>
        /// Lists the profile's quick channels (QuickChannels/Channel1..N) below the recent ones.
        /// </summary>
        public void LoadQuickChannels()
        {
            Invoke(new ProfileDelegate(delegate()
            {
                // Only the items this method added are removed, so recent channels survive a
                // reload. Quick channels always go after the separator.
                foreach (ToolStripItem item in m_QuickChannels)
                    mnuChannels.DropDownItems.Remove(item);
                m_QuickChannels.Clear();
                foreach (string name in m_Profile.GetSettingStringList("QuickChannels", "Channel"))
                {
                    // Blank entries in the list are skipped.
                    if (string.IsNullOrEmpty(name)) continue;
                    ToolStripItem quick = new ToolStripMenuItem(name, null, mnuChannel_Click);
                    m_QuickChannels.Add(quick);
                    mnuChannels.DropDownItems.Add(quick);
                }
                mnuChannelsSeparator1.Visible = m_QuickChannels.Count > 0;
            }));
        }

        private void mnuChannel_Click(object sender, EventArgs e)
        {
            // For example, an item "Op Test" queues "/join Op Test".
            m_PacketThread.AddQueue("/join " + ((ToolStripItem)sender).Text);
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            m_PacketThread.Socket_Connect();
        }

        private void btnDisconnect_Click(object sender, EventArgs e)
        {
            m_PacketThread.Socket_Disconnect();
        }

        private void btnHide_Click(object sender, EventArgs e)
        {
            Program.MainForm.HideProfile(this);
        }

        private void lblHeader_MouseEnter(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            // A Tag that is not a string gives the label no tip.
            tip.SetToolTip(label, label.Tag as string);
        }

        /// <summary>
        /// Enter offers the text to the commands first; what they do not take is queued to the
        /// server.
        /// </summary>
        private void txtSend_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on an empty box is passed on unchanged. SuppressKeyPress keeps the Enter from
            // reaching the TextBox.
            if (e.KeyCode != Keys.Enter || txtSend.Text == "")
                return;
            e.SuppressKeyPress = true;
            string text = txtSend.Text;
            txtSend.Clear();
            // Needs m_Channel, so Initialize must have run first.
            if (!CommandProcessor.ProcessCommand(new CommandSource(CommandSourcePlace.InBot, m_Channel.You, m_Profile), text))
                m_PacketThread.AddQueue(text);
        }

        /// <summary>
        /// Mono draws an MDI child's caption again only when its size changes, so a new title
        /// nudges the width.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (IsMdiChild && WindowState == FormWindowState.Normal && IsHandleCreated)
            {
                // The net width is unchanged; only the resize is wanted.
                Width += 1;
                Width -= 1;
            }
        }

        private void frmProfile_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Skips the connection if Initialize never ran. Open is cleared either way, so Open
            // Profile lists this profile again.
            if (m_PacketThread != null)
            {
                m_PacketThread.Socket_Disconnect();
                rtbChat.Closing();
            }
            m_Profile.Open = false;
        }
    }
}
