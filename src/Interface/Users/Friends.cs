/*
 * Keeps an in-memory list of friend entries and mirrors each change into a ListView and a header
 * Label on a profile form. Callers send events: one call per received friend, then a completion
 * call, plus add, remove, update and move events addressed by list position. Each handler changes
 * m_Users first, then runs the matching ListView edit on the form's UI thread through Invoke.
 * Positions index both m_Users and the ListView rows, so every handler applies the same insert,
 * remove or move to both to keep them in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Telsalia.Protocol;
using System.Windows.Forms;
using System.Drawing;


namespace Telsalia.Interface.Users
{

    public class Friends
    {

        /// <summary>
        /// The index of a friend in this list is also the index of its row in m_lv; 25 is only the
        /// starting capacity, not a limit.
        /// </summary>
        private List<FriendUser> m_Users = new List<FriendUser>(25);
        public List<FriendUser> Users
        {
            get { return m_Users; }
        }


        private ListView m_lv;
        private Label m_lbl;
        private frmProfile m_frmProfile;
        /// <summary>
        /// Builds a fresh list on every read, so callers get a snapshot and changing it does not
        /// change m_Users.
        /// </summary>
        public List<FriendUser> Online
        {
            get
            {
                List<FriendUser> list = new List<FriendUser>();
                foreach (FriendUser friend in m_Users)
                    if (friend.Online)
                        list.Add(friend);
                return list;
            }
        }
        /// <summary>
        /// Counts a friend only when it is online and its Status equals Mutual exactly, so offline
        /// mutual friends are left out.
        /// </summary>
        public List<FriendUser> Mutual
        {
            get
            {
                List<FriendUser> list = new List<FriendUser>();
                foreach (FriendUser friend in m_Users)
                    if (friend.Online && friend.Status == BattleNetFriendStates.Mutual)
                        list.Add(friend);
                return list;
            }
        }


        /// <summary>
        /// Linear search that returns the first name matching under a current-culture,
        /// case-insensitive compare, or null when none matches.
        /// </summary>
        public FriendUser GetUser(string username)
        {
            foreach (FriendUser friend in Users)
                if (friend.Username.Equals(username, StringComparison.CurrentCultureIgnoreCase))
                    return friend;
            return null;
        }


        /// <summary>
        /// Only stores the references; the handlers below call Invoke on the form.
        /// </summary>
        public Friends(frmProfile main, ListView listview, Label label)
        {
            m_frmProfile = main;
            m_lv = listview;
            m_lbl = label;
        }


        /// <summary>
        /// Appends with no duplicate check and leaves the header alone, so a batch of friends costs
        /// one header refresh when RecievedFriendList is called.
        /// </summary>
        public void RecievedFriend(string username, byte status, byte location, string product, string locationName)
        {
            FriendUser user = new FriendUser(username, status, location, product, locationName);

            m_Users.Add(user);
            m_frmProfile.Invoke(new FriendsDelegate(
                delegate() { m_lv.Items.Add(GetListViewItem(user)); }
            ));
        }


        /// <summary>
        /// Refreshes the header counts once, after the whole batch from RecievedFriend has been
        /// added.
        /// </summary>
        public void RecievedFriendList()
        {
            m_frmProfile.Invoke(new FriendsDelegate(
                delegate() { UpdateHeader(); }
            ));
        }


        /// <summary>
        /// Same as RecievedFriend, but the header is refreshed at once because this is a single
        /// addition.
        /// </summary>
        public void AddFriend(string username, byte status, byte location, string product, string locationName)
        {
            FriendUser user = new FriendUser(username, status, location, product, locationName);

            m_Users.Add(user);
            m_frmProfile.Invoke(new FriendsDelegate(
                delegate() { m_lv.Items.Add(GetListViewItem(user));
                    UpdateHeader(); }
            ));
        }


        public void RemoveFriend(int position)
        {
            // An index at or past the end is ignored, with no change to the list or the view.
            if (m_Users.Count > position)
            {
                m_Users.RemoveAt(position);
                // Removes the ListView row at the same index, which is correct only while rows and
                // m_Users stay in step.
                m_frmProfile.Invoke(new FriendsDelegate(
                    delegate() { m_lv.Items.RemoveAt(position);
                        UpdateHeader(); }
                ));
            }
        }


        /// <summary>
        /// The position is a byte, so only the first 256 entries can be addressed.
        /// </summary>
        public void UpdateFriend(byte position, byte status, byte location, string product, string locationName)
        {
            if (m_Users.Count > position)
            {
                // When all four fields already match, it returns before touching the UI, so
                // repeated identical updates cause no redraw.
                if (m_Users[position].Status == (BattleNetFriendStates)status && m_Users[position].Location == (BattleNetFriendLocations)location && m_Users[position].Product == product && m_Users[position].LocationName == locationName)
                    return;

                m_Users[position].Status = (BattleNetFriendStates)status;
                m_Users[position].Location = (BattleNetFriendLocations)location;
                m_Users[position].Product = product;
                m_Users[position].LocationName = locationName;

                // Replaces the whole row, so colour, bold font, tooltip and icon are all
                // recomputed from the new values.
                m_frmProfile.Invoke(new FriendsDelegate(
                    delegate() { m_lv.Items[position] = GetListViewItem(m_Users[position]);
                        UpdateHeader(); }
                ));
            }
        }


        public void MoveFriend(int oldPosition, int newPosition)
        {
            // newPosition is checked against the count before removal and is at most Count-1,
            // which is still a valid insert index once the list is one shorter.
            if (m_Users.Count > oldPosition && m_Users.Count > newPosition)
            {
                FriendUser user = m_Users[oldPosition];

                m_Users.RemoveAt(oldPosition);
                // Example: [A,B,C] moving 0 to 2 removes A to give [B,C], then inserts it at 2 to
                // give [B,C,A]. The ListView repeats the same two steps, and the header is not
                // refreshed because the counts do not change.
                m_Users.Insert(newPosition, user);

                m_frmProfile.Invoke(new FriendsDelegate(
                    delegate() { ListViewItem item = m_lv.Items[oldPosition]; m_lv.Items.RemoveAt(oldPosition); m_lv.Items.Insert(newPosition, item); }
                ));
            }
        }

        #region Header

        /// <summary>
        /// Called only inside Invoke delegates, so it runs on the UI thread. The tooltip text goes
        /// in the label's Tag, and Online and Mutual each rebuild a list to get their counts.
        /// </summary>
        private void UpdateHeader()
        {
            m_lbl.Text = " - " + m_Users.Count.ToString() + " Friends - ";
            StringBuilder tooltip = new StringBuilder();
            tooltip.AppendLine("Friends: " + Users.Count);
            tooltip.AppendLine("Online: " + Online.Count);
            tooltip.AppendLine("Mutual: " + Mutual.Count);
            // Trimming removes the line break left by the last AppendLine.
            m_lbl.Tag = tooltip.ToString().Trim(Environment.NewLine.ToCharArray());
        }


        /// <summary>
        /// Shows a fixed word such as Offline in place of counts, with the same word as the Tag.
        /// </summary>
        private void UpdateHeader(string text)
        {
            m_lbl.Text = " - " + text + " - ";
            m_lbl.Tag = text;
        }


        public void Disconnect()
        {
            // Both lists are cleared together on the UI thread, so the rows and m_Users stay the
            // same length.
            m_frmProfile.Invoke(new FriendsDelegate(
                delegate() { m_lv.Items.Clear(); m_Users.Clear(); UpdateHeader("Offline"); }
            ));
        }
        
        #endregion


        /// <summary>
        /// Builds a display row from one friend: location text, tooltip, colour, font and icon.
        /// </summary>
        private ListViewItem GetListViewItem(FriendUser user)
        {
            ListViewItem item = new ListViewItem();

            string locationName = "Offline";
            // Only a placeholder; statusString is always overwritten below.
            string statusString = "0x0 (Normal)";
            string product = user.Product;


            switch (user.Location)
            {
                case BattleNetFriendLocations.NotInChat:
                    locationName = "Not in Chat";
                    break;
                case BattleNetFriendLocations.InChannel:
                    // An empty LocationName in a channel is shown as a private channel.
                    if (user.LocationName != "")
                        locationName = "In public channel " + user.LocationName;
                    else
                        locationName = "In a private channel";
                    break;
                case BattleNetFriendLocations.InPublicGame:
                    if (user.LocationName != "")
                        locationName = "In public game " + user.LocationName;
                    else
                        locationName = "In a public game";
                    break;
                case BattleNetFriendLocations.InPrivateGame:
                // Both private-game location values share one text.
                case BattleNetFriendLocations.InPrivateGame2:
                    if (user.LocationName != "")
                        locationName = "In private game " + user.LocationName;
                    else
                        locationName = "In a private game";
                    break;
                case BattleNetFriendLocations.Offline:
                default:
                    locationName = "Offline";
                    break;
            }

            // Gives the hex form of the status value followed by its enum name in parentheses.
            statusString = "0x" + user.Status.ToString("X") + " (" + user.Status.ToString() + ")";


            StringBuilder message = new StringBuilder();
            message.AppendLine("Location: " + locationName);

            // Offline rows show only their location; status and product are left out of the
            // tooltip.
            if (user.Location != BattleNetFriendLocations.Offline)
            {
                message.AppendLine("Status: " + statusString);
                message.AppendLine("Product: " + BattleNetClient.GetProductName(product));
            }

            item.ToolTipText = message.ToString().Trim(Environment.NewLine.ToCharArray());
            if (user.Location == BattleNetFriendLocations.Offline)
                item.ForeColor = Color.Gray;
            else
                item.ForeColor = Color.White;
            // A mutual friend's name is shown in bold.
            if ((user.Status & BattleNetFriendStates.Mutual) == BattleNetFriendStates.Mutual)
                item.Font = new System.Drawing.Font(item.Font, FontStyle.Bold);

            item.Name = user.Username;
            item.Text = user.Username;
            // Lets subitems keep their own style instead of taking the item's colour and font.
            item.UseItemStyleForSubItems = false;
            // The image index comes from the product code.
            item.ImageIndex = SelectIcon(user.Product);

            return item;
        }


        /// <summary>
        /// Exact, case-sensitive match on the product code; null or unknown codes fall to the
        /// default index 0.
        /// </summary>
        internal static int SelectIcon(string product)
        {
            switch (product)
            {
                case "STAR": // Starcraft
                case "SSHR": // Starcraft Trial
                case "JSTR": // Jpn Starcraft
                    return 2;
                case "SEXP": // Broodwar Expansion
                    return 3;
                case "DSHR": // Diablo Trial
                case "DRTL": // Normal Diablo
                    return 4;
                case "D2DV": // Diablo 2
                    return 5;
                case "D2XP": // Diablo 2 Expansion
                    return 6;
                case "W2BN": // Warcraft 2
                    return 7;
                case "WAR3": // Warcraft 3
                    return 8;
                case "W3XP": // Warcraft 3 Expansion
                    return 9;
                case "CHAT": // Chat Client
                    return 1;
                default: // Unknown client
                    return 0;
            }
        }


        /// <summary>
        /// Parameterless delegate type used to pass the anonymous methods to Invoke.
        /// </summary>
        private delegate void FriendsDelegate();

    }


    /// <summary>
    /// Plain data holder for one friend. The setters are internal, so only this assembly can change
    /// the fields after construction.
    /// </summary>
    public class FriendUser
    {

        #region Properties

        private string m_Username;
        public string Username
        {
            get { return m_Username; }
            internal set { m_Username = value; }
        }


        /// <summary>
        /// Stored as the raw byte and cast to the enum on each read and write.
        /// </summary>
        private byte m_Status;
        public BattleNetFriendStates Status
        {
            get { return (BattleNetFriendStates)m_Status; }
            internal set { m_Status = (byte)value; }
        }


        private byte m_Location;
        public BattleNetFriendLocations Location
        {
            get { return (BattleNetFriendLocations)m_Location; }
            internal set { m_Location = (byte)value; }
        }


        private string m_Product;
        public string Product
        {
            get { return m_Product; }
            internal set { m_Product = value; }
        }


        private string m_LocationName;
        public string LocationName
        {
            get { return m_LocationName; }
            internal set { m_LocationName = value; }
        }


        /// <summary>
        /// True for every location except Offline, including values the enum does not define.
        /// </summary>
        public bool Online
        {
            get { return Location != BattleNetFriendLocations.Offline; }
        }

        #endregion


        /// <summary>
        /// Stores the raw bytes unchecked, so values the enums do not define are kept as given.
        /// </summary>
        public FriendUser(string username, byte status, byte location, string product, string locationName)
        {
            m_Username = username;
            m_Status = status;
            m_Location = location;
            m_Product = product;
            m_LocationName = locationName;
        }
        
    }
}
