/*
 * Interprets a player's stat strings: a game code, and optionally an icon code, a level and a clan
 * tag, given in that order to the constructor. The icon getters decode the icon's first character
 * as a digit tier and its second as a race letter. The game code "3RAW" selects one set of tables;
 * any other game code selects the other. Each icon getter first copies m_Game into m_Icon when no
 * icon was given. An icon equal to "3RAW" or "PX3W" counts as the base icon, which has no tier,
 * wins or race.
 */
using System;

namespace Telsalia.Interface.Users {
    public class WarCraft3Stats {
        /// <summary>
        /// Stays empty unless the constructor receives three or four elements; the icon getters
        /// then replace an empty value with m_Game.
        /// </summary>
        private string m_Icon = "";
        /// <summary>
        /// Stays -1 unless the constructor received three or four elements.
        /// </summary>
        private int m_Level = -1;
        /// <summary>
        /// Filled with the fourth element reversed; otherwise it stays "".
        /// </summary>
        private string m_Tag = "";
        /// <summary>
        /// Always taken from the first element, and it chooses between the two decoding tables.
        /// </summary>
        private string m_Game = "";
        /// <summary>
        /// Returns a unit or hero name for the tier and race. Under game "3RAW", tiers 1 to 5 and
        /// races O, H, U, N and R are recognised; under any other game, tiers 1 to 6 plus the race
        /// letter T. Tier 1 is "Peon" for every race. Example: icon "4T" gives "Doomguard" under
        /// "PX3W" but "Unknown" under "3RAW".
        /// </summary>
        public string IconName {
            get {
                // Writes the field from inside a getter, so after the first read of any icon
                // getter, all of them see the game code as the icon.
                if(m_Icon == "") {
                    m_Icon = m_Game;
                }
                // This compares the stored icon, not m_Game. An explicit icon of "PX3W" therefore
                // counts as the base icon even under game "3RAW".
                if(m_Icon == "3RAW" || m_Icon == "PX3W") {
                    return "Normal";
                }
                byte tier = 0;
                if(m_Game == "3RAW") {
                    // TryParse on the one-character string accepts only a digit, so a letter
                    // returns "Unknown". Tiers that look up a race read m_Icon[1]; a one-character
                    // icon then throws IndexOutOfRangeException. An empty icon paired with an
                    // empty game code throws at m_Icon[0].
                    if(Byte.TryParse(m_Icon[0].ToString(), out tier)) {
                        switch(tier) {
                            case 1:
                                return "Peon";
                            case 2:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Grunt";
                                    case 'H':
                                        return "Footman";
                                    case 'U':
                                        return "Ghoul";
                                    case 'N':
                                        return "Archer";
                                    case 'R':
                                        return "Green Dragon Whelp";
                                    default:
                                        return "Unknown";
                                }
                            case 3:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Tauren";
                                    case 'H':
                                        return "Knight";
                                    case 'U':
                                        return "Abomination";
                                    case 'N':
                                        return "Druid of the Claw";
                                    case 'R':
                                        return "Blue Dragon";
                                    default:
                                        return "Unknown";
                                }
                            case 4:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Far Seer";
                                    case 'H':
                                        return "Archmage";
                                    case 'U':
                                        return "Lich";
                                    case 'N':
                                        return "Priestess of the Moon";
                                    case 'R':
                                        return "Red Dragon";
                                    default:
                                        return "Unknown";
                                }
                            case 5:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Thrall";
                                    case 'H':
                                        return "Medivh";
                                    case 'U':
                                        return "Tichondrius";
                                    case 'N':
                                        return "Furion Stormrage";
                                    case 'R':
                                        return "Deathwing";
                                    default:
                                        return "Unknown";
                                }
                            default:
                                return "Unknown";
                        }
                    }
                    else {
                        return "Unknown";
                    }
                }
                else {
                    // Tables for every game code other than "3RAW"; they add tier 6 and the race
                    // letter T.
                    if(Byte.TryParse(m_Icon[0].ToString(), out tier)) {
                        switch(tier) {
                            case 1:
                                return "Peon";
                            case 2:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Troll Headhunter";
                                    case 'H':
                                        return "Rifleman";
                                    case 'U':
                                        return "Crypt Fiend";
                                    case 'N':
                                        return "Huntress";
                                    case 'R':
                                        return "Myrmidon";
                                    case 'T':
                                        return "Felguard";
                                    default:
                                        return "Unknown";
                                }
                            case 3:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Shaman";
                                    case 'H':
                                        return "Sorceress";
                                    case 'U':
                                        return "Banshee";
                                    case 'N':
                                        return "Druid of the Talon";
                                    case 'R':
                                        return "Siren";
                                    case 'T':
                                        return "Infernal";
                                    default:
                                        return "Unknown";
                                }
                            case 4:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Spirit Walker";
                                    case 'H':
                                        return "Spellbreaker";
                                    case 'U':
                                        return "Destroyer";
                                    case 'N':
                                        return "Dryad";
                                    case 'R':
                                        return "Dragon Turtle";
                                    case 'T':
                                        return "Doomguard";
                                    default:
                                        return "Unknown";
                                }
                            case 5:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Shadow Hunter";
                                    case 'H':
                                        return "Blood Mage";
                                    case 'U':
                                        return "Crypt Lord";
                                    case 'N':
                                        return "Keeper of the Grove";
                                    case 'R':
                                        return "Sea Witch";
                                    case 'T':
                                        return "Pit Lord";
                                    default:
                                        return "Unknown";
                                }
                            case 6:
                                switch(m_Icon[1]) {
                                    case 'O':
                                        return "Rexxar";
                                    case 'H':
                                        return "Jaina";
                                    case 'U':
                                        return "Sylvanas";
                                    case 'N':
                                        return "Maiev";
                                    case 'R':
                                        return "Illidan";
                                    case 'T':
                                        return "Archimonde";
                                    default:
                                        return "Unknown";
                                }
                            default:
                                return "Unknown";
                        }
                    }
                    else {
                        return "Unknown";
                    }
                }
            }
        }
        /// <summary>
        /// Gives the win count tied to the tier: -1 for the base icon, and 0 when the tier is 1,
        /// out of range or not a digit. Under "3RAW" the count depends on tier only, 25, 250, 500
        /// and 1500 for tiers 2 to 5, and tier 6 gives 0. Otherwise race T follows 10, 75, 150,
        /// 250, 500 for tiers 2 to 6, and the other letters follow 25, 150, 350, 750, 1500.
        /// Example: icon "5H" under "PX3W" gives 750.
        /// </summary>
        public int IconWins {
            get {
                if(m_Icon == "") {
                    m_Icon = m_Game;
                }
                if(m_Icon == "3RAW" || m_Icon == "PX3W") {
                    return -1;
                }
                byte tier = 0;
                if(m_Game == "3RAW") {
                    if(Byte.TryParse(m_Icon[0].ToString(), out tier)) {
                        switch(tier) {
                            case 1:
                                return 0;
                            case 2:
                                return 25;
                            case 3:
                                return 250;
                            case 4:
                                return 500;
                            case 5:
                                return 1500;
                            default:
                                return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
                else {
                    if(Byte.TryParse(m_Icon[0].ToString(), out tier)) {
                        switch(tier) {
                            case 1:
                                return 0;
                            case 2:
                                if(m_Icon[1] == 'T') {
                                    return 10;
                                }
                                else {
                                    return 25;
                                }
                            case 3:
                                if(m_Icon[1] == 'T') {
                                    return 75;
                                }
                                else {
                                    return 150;
                                }
                            case 4:
                                if(m_Icon[1] == 'T') {
                                    return 150;
                                }
                                else {
                                    return 350;
                                }
                            case 5:
                                if(m_Icon[1] == 'T') {
                                    return 250;
                                }
                                else {
                                    return 750;
                                }
                            case 6:
                                if(m_Icon[1] == 'T') {
                                    return 500;
                                }
                                else {
                                    return 1500;
                                }
                            default:
                                return 0;
                        }
                    }
                    else {
                        return 0;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the digit from the first character, -1 for the base icon, and 0 when the
        /// character is not a digit, because TryParse sets its out value to 0 on failure. It checks
        /// no range and never reads the second character, so icon "9" gives 9.
        /// </summary>
        public int IconTier {
            get {
                if(m_Icon == "") {
                    m_Icon = m_Game;
                }
                if(m_Icon == "3RAW" || m_Icon == "PX3W") {
                    return -1;
                }
                byte tier = 0;
                Byte.TryParse(m_Icon[0].ToString(), out tier);
                return tier;
            }
        }
        /// <summary>
        /// Decodes only the second character and never consults m_Game, so 'T' reads as
        /// "Tournament" under any game. A one-character icon that is not a base icon throws
        /// IndexOutOfRangeException here.
        /// </summary>
        public string IconRace {
            get {
                if(m_Icon == "") {
                    m_Icon = m_Game;
                }
                if(m_Icon == "3RAW" || m_Icon == "PX3W") {
                    return "None";
                }
                switch(m_Icon[1]) {
                    case 'O':
                        return "Orc";
                    case 'H':
                        return "Human";
                    case 'U':
                        return "Undead";
                    case 'N':
                        return "Night Elf";
                    case 'R':
                        return "Random";
                    case 'T':
                        return "Tournament";
                    default:
                        return "Unknown";
                }
            }
        }
        public int Level {get {return m_Level;}}
        public string ClanTag {get {return m_Tag;}}
        /// <summary>
        /// Element 0 is always the game code, and an empty array throws at stats[0]. Lengths 1 and
        /// 2 keep the defaults; length 3 adds icon and level; length 4 also adds the clan tag. Any
        /// longer array sets only the game code. Int32.Parse throws FormatException on a
        /// non-numeric level, and ArgumentNullException on a null one.
        /// </summary>
        public WarCraft3Stats(string[] stats) {
            m_Game = stats[0];
            switch(stats.Length) {
                case 1:
                case 2:
                    break;
                case 3:
                    m_Icon = stats[1];
                    m_Level = Int32.Parse(stats[2]);
                    break;
                case 4:
                    m_Icon = stats[1];
                    m_Level = Int32.Parse(stats[2]);
                    if(stats[3] != null) {
                        // Appends the characters back to front, so "abcd" is stored as "dcba". A
                        // null fourth element skips this and leaves ClanTag as "".
                        for(int i = stats[3].Length - 1; i >= 0; i--) {
                            m_Tag += stats[3][i];
                        }
                    }
                    break;
            }
        }
    }
}
