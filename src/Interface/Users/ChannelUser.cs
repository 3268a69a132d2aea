using System;

namespace Telsalia.Interface.Users
{
    /// <summary>
    /// A simple class for storing information regarding a user
    /// </summary>
    public class ChannelUser
    {
        string m_Username = "", m_RealUsername = "";
        int m_Ping = 0, m_Flags = 0;
        bool m_Invisible;

        UserStats m_StatString;

        /// <summary>
        /// Gets the user's name
        /// </summary>
        public string Username
        {
            get { return m_Username; }
            internal set { m_Username = value; }
        }

        /// <summary>
        /// Gets the user's real (unspoofed) name
        /// </summary>
        public string RealUsername { get { return m_RealUsername; } }

        /// <summary>
        /// Gets the user's ping
        /// </summary>
        public int Ping
        {
            get { return m_Ping; }
            internal set { m_Ping = value; }
        }

        /// <summary>
        /// Gets the user's general flags
        /// </summary>
        public BattleNetUserFlags Flags
        {
            // Flags are stored as a plain int, so bits with no named BattleNetUserFlags value
            // survive a round trip.
            get { return (BattleNetUserFlags)m_Flags; }
            internal set { m_Flags = (int)value; }
        }

        /// <summary>
        /// Gets whether the user is invisible (e.g. in Diablo)
        /// </summary>
        public bool Invisible
        {
            get { return m_Invisible; }
            internal set { m_Invisible = value; }
        }

        /// <summary>
        /// Gets the user's stat string
        /// </summary>
        public UserStats StatString { get { return m_StatString; } }

        internal void SetStatString(string statstring)
        {
            // An empty stat string leaves the stats unset, so StatString stays null for this user
            // rather than holding a parsed empty value.
            if (statstring.Equals("")) return;

            // Parsing falls back in stages: the full string, then only its first four characters,
            // then an empty string, so a malformed stat string never escapes the constructor as an
            // exception.
            try
            {
                m_StatString = new UserStats(statstring);
            }
            catch (Exception)
            {
                try
                {
                    // Substring throws when the string is shorter than four characters; that case
                    // drops to the empty fallback below.
                    m_StatString = new UserStats(statstring.Substring(0,4));
                }
                catch (Exception)
                {
                    m_StatString = new UserStats("");
                }
            }
        }

        /// <summary>
        /// Gets whether this user has channel operator privileges over the current channel
        /// </summary>
        public bool HasOps { get { return (Flags & BattleNetUserFlags.ChannelOperator) == BattleNetUserFlags.ChannelOperator; } }

        /// <summary>
        /// Creates a new ChannelUser object
        /// </summary>
        public ChannelUser(string username, string realUsername, UserStats stats, int ping, int flags, bool invisible)
        {
            m_Username = username;
            m_RealUsername = realUsername;
            // Only the raw text of the given stats is kept and reparsed here, so stats must not be
            // null.
            SetStatString(stats.RawStatString);
            m_Ping = ping;
            m_Flags = flags;
            m_Invisible = invisible;
        }

        /// <summary>
        /// Creates a new ChannelUser object
        /// </summary>
        public ChannelUser(string username, string realUsername, UserStats stats, int ping, int flags)
            : this(username, realUsername, stats, ping, flags, false)
        { }
    }
}
