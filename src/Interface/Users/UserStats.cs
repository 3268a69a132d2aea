using System;
using Telsalia.Protocol;

namespace Telsalia.Interface.Users
{
    /// <summary>
    /// A user's statstring read apart. It starts with the product code reversed ("RATS" for
    /// STAR); strategy-game users follow with " icon level clan", and role-playing users on a
    /// realm with "realm,character,coded bytes".
    /// </summary>
    public class UserStats
    {
        private string m_RawStatString;
        private string m_ClientCode = "";
        private WarCraft3Stats m_WarCraft3;
        private Diablo2Stats m_Diablo2;

        public string RawStatString { get { return m_RawStatString; } }

        /// <summary>
        /// The product code, such as STAR or WAR3; empty when the statstring is shorter.
        /// </summary>
        public string ClientCode { get { return m_ClientCode; } }

        /// <summary>
        /// Null unless the user is on a role-playing product.
        /// </summary>
        public Diablo2Stats Diablo2 { get { return m_Diablo2; } }

        /// <summary>
        /// The clan tag of a strategy-game user, otherwise empty.
        /// </summary>
        public string ClanTag { get { return m_WarCraft3 == null ? "" : m_WarCraft3.ClanTag; } }

        /// <summary>
        /// The product's index in the user lists' images.
        /// </summary>
        public int IconIndex { get { return Friends.SelectIcon(m_ClientCode); } }

        /// <summary>
        /// Readable text, such as "Warcraft III (level 12, Footman, clan Tag)".
        /// </summary>
        public string ParsedStatString
        {
            get
            {
                string text = BattleNetClient.GetProductName(m_ClientCode);
                if (m_WarCraft3 != null && m_WarCraft3.Level >= 0)
                    text += " (level " + m_WarCraft3.Level + ", " + m_WarCraft3.IconName + (ClanTag == "" ? "" : ", clan " + ClanTag) + ")";
                if (m_Diablo2 != null && m_Diablo2.OnRealm)
                    text += " (" + m_Diablo2.CharacterName + ", level " + m_Diablo2.CharacterLevel + " " + m_Diablo2.CharacterClass + " on " + m_Diablo2.RealmName + ")";
                return text;
            }
        }

        public UserStats(string statstring)
        {
            m_RawStatString = statstring;
            if (statstring.Length < 4)
                return;

            char[] code = statstring.Substring(0, 4).ToCharArray();
            Array.Reverse(code);
            m_ClientCode = new string(code);

            switch (m_ClientCode)
            {
                case "WAR3":
                case "W3XP":
                    m_WarCraft3 = new WarCraft3Stats(statstring.Split(' '));
                    break;
                case "D2DV":
                case "D2XP":
                    string[] data = statstring.Substring(4).Split(new char[] { ',' }, 3);
                    m_Diablo2 = data.Length == 3 ? new Diablo2Stats(data) : new Diablo2Stats();
                    break;
            }
        }
    }
}
