/*
 * Turns a character record, given as a realm, a name and a string whose characters each carry one
 * byte, into readable text. The array constructor copies that string into m_CharacterBytes. Each
 * character property then reads one fixed offset and maps the value through a switch table.
 * Unlisted values fall back to a "None" or "Unknown" form. Several properties build on others: the
 * mode byte decides which code layout CharacterAct, CharacterDifficulty and CharacterNamePrefix
 * apply to offset 27, and the prefix also consults CharacterSex. The parameterless constructor
 * only marks the player as off realm and leaves the byte array unset.
 */
using System;
using System.Drawing;

namespace Telsalia.Interface.Users {
    /// <summary>
    /// Every getter recomputes its text from the stored bytes on each call, so nothing is cached,
    /// and reading CharacterActString, for example, reruns both the act and the difficulty lookups.
    /// </summary>
    public class Diablo2Stats {
        /// <summary>
        /// True only when the array constructor ran; with the parameterless constructor it stays
        /// false and m_Realm, m_CharacterName and m_CharacterBytes all stay null.
        /// </summary>
        private bool m_OnRealm;

        /// <summary>
        /// Taken from data[0] and returned unchanged by RealmName.
        /// </summary>
        private string m_Realm;
        private string m_CharacterName;
        /// <summary>
        /// One byte per character of data[2]. The properties read offsets 2 through 30, so every
        /// character getter needs at least 31 entries; a shorter array throws
        /// IndexOutOfRangeException in whichever getter reads past its end. No member of this class
        /// reads offsets 0, 1, 12, 24, 28 or 29.
        /// </summary>
        private byte[] m_CharacterBytes;

        public bool OnRealm {get {return m_OnRealm;}}
        /// <summary>
        /// Like CharacterName, this returns null for an instance built by the parameterless
        /// constructor.
        /// </summary>
        public string RealmName {
            get {
                return m_Realm;
            }
        }
        public string CharacterName {
            get {
                return m_CharacterName;
            }
        }
        /// <summary>
        /// Reads offset 2. Most helm names accept two codes, so 0x04 and 0x39 both give "Cap",
        /// while 0x86 to 0x91 give the numbered "Class-Specific" entries. An unlisted byte such as
        /// 0x09 returns "Unknown (9)", because byte.ToString prints decimal.
        /// </summary>
        public string CharacterHeadArmorType {
            get {
                switch(m_CharacterBytes[2]) {
                    case 0x04:
                    case 0x39:
                        return "Cap";
                    case 0x05:
                    case 0x3A:
                        return "Skullcap";
                    case 0x06:
                    case 0x3B:
                        return "Helm";
                    case 0x07:
                    case 0x3C:
                        return "Fullhelm";
                    case 0x08:
                    case 0x3D:
                        return "Greathelm";
                    case 0x0A:
                    case 0x3F:
                        return "Mask";
                    case 0x40:
                    case 0x53:
                        return "Bonehelm";
                    case 0x56:
                        return "Wolf Head";
                    case 0x57:
                        return "Hawkhelm";
                    case 0x58:
                        return "Antlers";
                    case 0x59:
                        return "Fanged Helm";
                    case 0x5A:
                        return "Horned Helm";
                    case 0x5B:
                        return "Avenger Guard";
                    case 0x86:
                        return "Class-Specific 1";
                    case 0x87:
                        return "Class-Specific 2";
                    case 0x88:
                        return "Class-Specific 3";
                    case 0x89:
                        return "Class-Specific 4";
                    case 0x8A:
                        return "Class-Specific 5";
                    case 0x8B:
                        return "Class-Specific 6";
                    case 0x8C:
                        return "Class-Specific 7";
                    case 0x8D:
                        return "Class-Specific 8";
                    case 0x8E:
                        return "Class-Specific 9";
                    case 0x8F:
                        return "Class-Specific 10";
                    case 0x90:
                        return "Class-Specific 11";
                    case 0x91:
                        return "Class-Specific 12";
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[2].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 3. This table is shared with the two arm properties: two codes each for
        /// Chain and Plate, six codes that give "Missing", and 0xff for "None".
        /// </summary>
        public string CharacterChestArmorType {
            get {
                switch(m_CharacterBytes[3]) {
                    case 0x01:
                        return "Leather";
                    case 0x02:
                    case 0x04:
                        return "Chain";
                    case 0x03:
                    case 0x05:
                        return "Plate";
                    case 0x1b:
                    case 0x1c:
                    case 0x1d:
                    case 0x1e:
                    case 0x29:
                    case 0x2a:
                        return "Missing";
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[3].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 4. Only 0xff has a name here; every other value, such as 0x01, comes back
        /// as "Unknown (1)".
        /// </summary>
        public string CharacterLegArmorType {
            get {
                switch(m_CharacterBytes[4]) {
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[4].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 5 and decodes it with the same table as CharacterChestArmorType.
        /// </summary>
        public string CharacterArmRArmorType {
            get {
                switch(m_CharacterBytes[5]) {
                    case 0x01:
                        return "Leather";
                    case 0x02:
                    case 0x04:
                        return "Chain";
                    case 0x03:
                    case 0x05:
                        return "Plate";
                    case 0x1b:
                    case 0x1c:
                    case 0x1d:
                    case 0x1e:
                    case 0x29:
                    case 0x2a:
                        return "Missing";
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[5].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 6 with the same table as the right arm at offset 5.
        /// </summary>
        public string CharacterArmLArmorType {
            get {
                switch(m_CharacterBytes[6]) {
                    case 0x01:
                        return "Leather";
                    case 0x02:
                    case 0x04:
                        return "Chain";
                    case 0x03:
                    case 0x05:
                        return "Plate";
                    case 0x1b:
                    case 0x1c:
                    case 0x1d:
                    case 0x1e:
                    case 0x29:
                    case 0x2a:
                        return "Missing";
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[6].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 7. Several items accept more than one code; for example 0x2b, 0xf3, 0xf4
        /// and 0xfb all give "Claw", and 0xff gives "None". CharacterWeaponLType repeats this table
        /// case for case, so a code added to only one of the two switches decodes differently in
        /// each hand.
        /// </summary>
        public string CharacterWeaponRType {
            get {
                switch(m_CharacterBytes[7]) {
                    case 0x04:
                        return "Hand Axe";
                    case 0x05:
                        return "Axe";
                    case 0x06:
                        return "Double Axe";
                    case 0x07:
                        return "War Axe";
                    case 0x08:
                        return "Great Axe";
                    case 0x09:
                        return "Wand";
                    case 0x0a:
                        return "Yew Wand";
                    case 0x0b:
                        return "Grim Wand";
                    case 0x0c:
                        return "Spiked Club";
                    case 0x0d:
                        return "Scepter";
                    case 0x0e:
                        return "War Hammer";
                    case 0x0f:
                        return "Flail";
                    case 0x10:
                        return "Maul";
                    case 0x11:
                        return "Short Sword";
                    case 0x12:
                        return "Scimitar";
                    case 0x13:
                        return "Falchion";
                    case 0x14:
                        return "Crystal Sword";
                    case 0x15:
                        return "Broad Sword";
                    case 0x16:
                        return "Long Sword";
                    case 0x17:
                        return "Claymore";
                    case 0x18:
                        return "Bastard Sword";
                    case 0x19:
                        return "Dagger";
                    case 0x1a:
                        return "Blade";
                    case 0x1b:
                        return "Short Spear";
                    case 0x1c:
                        return "Glaive";
                    case 0x1d:
                        return "Pilum";
                    case 0x1e:
                        return "Spear";
                    case 0x1f:
                        return "Trident";
                    case 0x20:
                        return "Spetum";
                    case 0x21:
                        return "Pike";
                    case 0x22:
                        return "Bardiche";
                    case 0x23:
                        return "Scythe";
                    case 0x24:
                        return "Halberd";
                    case 0x25:
                        return "Short Staff";
                    case 0x26:
                        return "Long Staff";
                    case 0x27:
                        return "Battle Staff";
                    case 0x28:
                        return "War Staff";
                    case 0x29:
                        return "Short Bow";
                    case 0x2a:
                        return "Long Bow";
                    case 0x2b:
                    case 0xf3:
                    case 0xf4:
                    case 0xfb:
                        return "Claw";
                    case 0x2c:
                    case 0xf5:
                    case 0xf6:
                    case 0xfc:
                        return "Scissors Katar";
                    case 0x2d:
                    case 0xf7:
                    case 0xf8:
                    case 0xfd:
                        return "Katar";
                    case 0x2e:
                    case 0xf9:
                    case 0xfa:
                    case 0xfe:
                        return "Hatchet Hand";
                    case 0x2f:
                        return "Hunter's Bow";
                    case 0x30:
                        return "Composite Bow";
                    case 0x31:
                    case 0x7a:
                    case 0xf0:
                        return "Crossbow";
                    case 0x32:
                    case 0x7b:
                    case 0x7c:
                    case 0xf1:
                    case 0xf2:
                        return "Heavy Crossbow";
                    case 0x33:
                        return "Eagle Orb";
                    case 0x34:
                        return "Sacred Globe";
                    case 0x35:
                        return "Clasped Orb";
                    case 0x36:
                        return "Stag Bow";
                    case 0x37:
                        return "Reflex Bow";
                    case 0x75:
                    case 0xeb:
                        return "Short Battle Bow";
                    case 0x76:
                    case 0xec:
                        return "Long Battle Bow";
                    case 0x77:
                    case 0xed:
                        return "Short War Bow";
                    case 0x78:
                    case 0xee:
                        return "Long War Bow";
                    case 0x79:
                    case 0xef:
                        return "Light Crossbow";
                    case 0x7d:
                    case 0x7f:
                    case 0x81:
                        return "Poison Potion";
                    case 0x7e:
                    case 0x80:
                        return "Fulminating Potion";
                    case 0x86:
                        return "Something Round";
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[7].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 8 and decodes it with the same table as the right weapon at offset 7.
        /// </summary>
        public string CharacterWeaponLType {
            get {
                switch(m_CharacterBytes[8]) {
                    case 0x04:
                        return "Hand Axe";
                    case 0x05:
                        return "Axe";
                    case 0x06:
                        return "Double Axe";
                    case 0x07:
                        return "War Axe";
                    case 0x08:
                        return "Great Axe";
                    case 0x09:
                        return "Wand";
                    case 0x0a:
                        return "Yew Wand";
                    case 0x0b:
                        return "Grim Wand";
                    case 0x0c:
                        return "Spiked Club";
                    case 0x0d:
                        return "Scepter";
                    case 0x0e:
                        return "War Hammer";
                    case 0x0f:
                        return "Flail";
                    case 0x10:
                        return "Maul";
                    case 0x11:
                        return "Short Sword";
                    case 0x12:
                        return "Scimitar";
                    case 0x13:
                        return "Falchion";
                    case 0x14:
                        return "Crystal Sword";
                    case 0x15:
                        return "Broad Sword";
                    case 0x16:
                        return "Long Sword";
                    case 0x17:
                        return "Claymore";
                    case 0x18:
                        return "Bastard Sword";
                    case 0x19:
                        return "Dagger";
                    case 0x1a:
                        return "Blade";
                    case 0x1b:
                        return "Short Spear";
                    case 0x1c:
                        return "Glaive";
                    case 0x1d:
                        return "Pilum";
                    case 0x1e:
                        return "Spear";
                    case 0x1f:
                        return "Trident";
                    case 0x20:
                        return "Spetum";
                    case 0x21:
                        return "Pike";
                    case 0x22:
                        return "Bardiche";
                    case 0x23:
                        return "Scythe";
                    case 0x24:
                        return "Halberd";
                    case 0x25:
                        return "Short Staff";
                    case 0x26:
                        return "Long Staff";
                    case 0x27:
                        return "Battle Staff";
                    case 0x28:
                        return "War Staff";
                    case 0x29:
                        return "Short Bow";
                    case 0x2a:
                        return "Long Bow";
                    case 0x2b:
                    case 0xf3:
                    case 0xf4:
                    case 0xfb:
                        return "Claw";
                    case 0x2c:
                    case 0xf5:
                    case 0xf6:
                    case 0xfc:
                        return "Scissors Katar";
                    case 0x2d:
                    case 0xf7:
                    case 0xf8:
                    case 0xfd:
                        return "Katar";
                    case 0x2e:
                    case 0xf9:
                    case 0xfa:
                    case 0xfe:
                        return "Hatchet Hand";
                    case 0x2f:
                        return "Hunter's Bow";
                    case 0x30:
                        return "Composite Bow";
                    case 0x31:
                    case 0x7a:
                    case 0xf0:
                        return "Crossbow";
                    case 0x32:
                    case 0x7b:
                    case 0x7c:
                    case 0xf1:
                    case 0xf2:
                        return "Heavy Crossbow";
                    case 0x33:
                        return "Eagle Orb";
                    case 0x34:
                        return "Sacred Globe";
                    case 0x35:
                        return "Clasped Orb";
                    case 0x36:
                        return "Stag Bow";
                    case 0x37:
                        return "Reflex Bow";
                    case 0x75:
                    case 0xeb:
                        return "Short Battle Bow";
                    case 0x76:
                    case 0xec:
                        return "Long Battle Bow";
                    case 0x77:
                    case 0xed:
                        return "Short War Bow";
                    case 0x78:
                    case 0xee:
                        return "Long War Bow";
                    case 0x79:
                    case 0xef:
                        return "Light Crossbow";
                    case 0x7d:
                    case 0x7f:
                    case 0x81:
                        return "Poison Potion";
                    case 0x7e:
                    case 0x80:
                        return "Fulminating Potion";
                    case 0x86:
                        return "Something Round";
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[8].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 9. The shield codes lie between 0x4f and 0x5e, but 0x53 and 0x56 to 0x5b
        /// are absent here; those values appear in the helm table at offset 2.
        /// </summary>
        public string CharacterShieldType {
            get {
                switch(m_CharacterBytes[9]) {
                    case 0x4f:
                        return "Small Shield";
                    case 0x50:
                        return "Buckler";
                    case 0x51:
                        return "Kite Shield";
                    case 0x52:
                        return "Tower Shield";
                    case 0x54:
                        return "Bone Shield";
                    case 0x55:
                        return "Spiked Shield";
                    case 0x5c:
                        return "Targe";
                    case 0x5d:
                        return "Heraldic Shield";
                    case 0x5e:
                        return "Crown Shield";
                    case 0xff:
                        return "None";
                    default:
                        return "Unknown (" + m_CharacterBytes[9].ToString() + ")";
                }
            }
        }
        /// <summary>
        /// Reads offset 10. Unlike the other slots, this one has no "None" or "Unknown": any value
        /// other than 0x02 or 0x03, including 0xff, reads as "Leather".
        /// </summary>
        public string CharacterShpadRType {
            get {
                switch(m_CharacterBytes[10]) {
                    case 0x02:
                        return "Chain";
                    case 0x03:
                        return "Plate";
                    default:
                        return "Leather";
                }
            }
        }
        /// <summary>
        /// Reads offset 11 under the same rule as offset 10: only 0x02 and 0x03 differ from
        /// "Leather".
        /// </summary>
        public string CharacterShpadLType {
            get {
                switch(m_CharacterBytes[11]) {
                    case 0x02:
                        return "Chain";
                    case 0x03:
                        return "Plate";
                    default:
                        return "Leather";
                }
            }
        }
        /// <summary>
        /// Reads offset 13, known values 1 to 7. CharacterSex reads the same byte, so a class added
        /// here also needs a case there, or its sex reads Unknown. The default concatenates the
        /// byte directly, giving decimal text such as "Unknown (8)".
        /// </summary>
        public string CharacterClass {
            get {
                switch(m_CharacterBytes[13]) {
                    case 0x01:
                        return "Amazon";
                    case 0x02:
                        return "Sorceress";
                    case 0x03:
                        return "Necromancer";
                    case 0x04:
                        return "Paladin";
                    case 0x05:
                        return "Barbarian";
                    case 0x06:
                        return "Druid";
                    case 0x07:
                        return "Assassin";
                    default:
                        return "Unknown (" + m_CharacterBytes[13] + ")";
                }
            }
        }
        /// <summary>
        /// Has no byte of its own and is derived from the class byte at offset 13. Values 1, 2 and
        /// 7 give Female, 3 to 6 give Male, and anything else gives Unknown. CharacterNamePrefix
        /// tests only for Male, so Unknown gets the same title as Female.
        /// </summary>
        public Diablo2CharacterSex CharacterSex {
            get {
                switch(m_CharacterBytes[13]) {
                    case 0x01:
                    case 0x02:
                    case 0x07:
                        return Diablo2CharacterSex.Female;
                    case 0x03:
                    case 0x04:
                    case 0x05:
                    case 0x06:
                        return Diablo2CharacterSex.Male;
                    default:
                        return Diablo2CharacterSex.Unknown;
                }
            }
        }
        /// <summary>
        /// Offsets 14 to 23 hold one color byte per slot, each at its type offset plus 12. For
        /// example, head color 14 pairs with head type 2, and CharacterShpadLColor at 23 pairs with
        /// CharacterShpadLType at 11.
        /// </summary>
        public string CharacterHeadColor {
            get {
                return GetColorFromByte(m_CharacterBytes[14]);
            }
        }
        public string CharacterChestColor {
            get {
                return GetColorFromByte(m_CharacterBytes[15]);
            }
        }
        public string CharacterLegColor {
            get {
                return GetColorFromByte(m_CharacterBytes[16]);
            }
        }
        public string CharacterArmRColor {
            get {
                return GetColorFromByte(m_CharacterBytes[17]);
            }
        }
        public string CharacterArmLColor {
            get {
                return GetColorFromByte(m_CharacterBytes[18]);
            }
        }
        public string CharacterWeaponRColor {
            get {
                return GetColorFromByte(m_CharacterBytes[19]);
            }
        }
        public string CharacterWeaponLColor {
            get {
                return GetColorFromByte(m_CharacterBytes[20]);
            }
        }
        public string CharacterShieldColor {
            get {
                return GetColorFromByte(m_CharacterBytes[21]);
            }
        }
        public string CharacterShpadRColor {
            get {
                return GetColorFromByte(m_CharacterBytes[22]);
            }
        }
        public string CharacterShpadLColor {
            get {
                return GetColorFromByte(m_CharacterBytes[23]);
            }
        }
        /// <summary>
        /// Reads offset 25 widened to int, so the level ranges from 0 to 255 with no check.
        /// </summary>
        public int CharacterLevel {
            get {
                return m_CharacterBytes[25];
            }
        }
        /// <summary>
        /// Reads offset 26 cast straight to the flags enum. Bits with no named member are kept and
        /// are ignored by the flag tests that use this value.
        /// </summary>
        public Diablo2CharacterMode CharacterMode {
            get {
                return (Diablo2CharacterMode)m_CharacterBytes[26];
            }
        }
        /// <summary>
        /// Appends a ladder part, then an optional expansion part and an optional hardcore part,
        /// each ending in ", ", and finally drops the last two characters. The ladder part is
        /// always added, so the trim never runs on an empty string. Example: ladder with the
        /// Expansion, Hardcore and Dead flags gives "Ladder, Expansion, Dead Hardcore"; non-ladder
        /// with no flags gives "Non-ladder".
        /// </summary>
        public string CharacterModeString {
            get {
                string ret = "";
                if(CharacterLadder) {
                    ret += "Ladder, ";
                }
                else {
                    ret += "Non-ladder, ";
                }
                if((CharacterMode & Diablo2CharacterMode.Expansion) == Diablo2CharacterMode.Expansion) {
                    ret += "Expansion, ";
                }
                if((CharacterMode & Diablo2CharacterMode.Hardcore) == Diablo2CharacterMode.Hardcore) {
                    // Dead is only reported inside the Hardcore branch, so a Dead flag without
                    // Hardcore adds nothing to the text.
                    if((CharacterMode & Diablo2CharacterMode.Dead) == Diablo2CharacterMode.Dead) {
                        ret += "Dead ";
                    }
                    ret += "Hardcore, ";
                }

                ret = ret.Substring(0, ret.Length - 2);
                return ret;
            }
        }
        /// <summary>
        /// Offset 27 packs act and difficulty together, and the Expansion flag selects the layout.
        /// In the expansion layout codes step by 2 per act and by 10 per difficulty, so 0x8c = 0x80
        /// + 10 + 2 is act 2 of the second difficulty. 0x9e returns 6 and any unlisted code returns
        /// -1.
        /// </summary>
        public int CharacterAct {
            get {
                if((CharacterMode & Diablo2CharacterMode.Expansion) == Diablo2CharacterMode.Expansion) {
                    switch(m_CharacterBytes[27]) {
                        case 0x80:
                        case 0x8a:
                        case 0x94:
                            return 1;
                        case 0x82:
                        case 0x8c:
                        case 0x96:
                            return 2;
                        case 0x84:
                        case 0x8e:
                        case 0x98:
                            return 3;
                        case 0x86:
                        case 0x90:
                        case 0x9a:
                            return 4;
                        case 0x88:
                        case 0x92:
                        case 0x9c:
                            return 5;
                        case 0x9e:
                            return 6;
                        default:
                            return -1;
                    }
                }
                else {
                    // Classic layout: four acts per difficulty, with difficulties 8 apart and 0x98
                    // as the code for 6. The same byte therefore means different things by mode;
                    // for example, 0x88 is act 5 in the expansion table but act 1 here.
                    switch(m_CharacterBytes[27]) {
                        case 0x80:
                        case 0x88:
                        case 0x90:
                            return 1;
                        case 0x82:
                        case 0x8a:
                        case 0x92:
                            return 2;
                        case 0x84:
                        case 0x8c:
                        case 0x94:
                            return 3;
                        case 0x86:
                        case 0x8e:
                        case 0x96:
                            return 4;
                        case 0x98:
                            return 6;
                        default:
                            return -1;
                    }
                }
            }
        }
        /// <summary>
        /// Returns "All Acts" when CharacterAct is 6; otherwise it joins difficulty and act, so
        /// expansion byte 0x96 gives "Hell Act 2".
        /// </summary>
        public string CharacterActString {
            get {
                if(CharacterAct == 6) {
                    return "All Acts";
                }
                else {
                    return CharacterDifficulty + " Act " + CharacterAct.ToString();
                }
            }
        }
        /// <summary>
        /// Uses the same offset and the same mode split as CharacterAct but groups the codes by
        /// difficulty instead of act. The code that gives act 6 returns "All Acts", and unlisted
        /// codes return "Unknown Act".
        /// </summary>
        public string CharacterDifficulty {
            get {
                if((CharacterMode & Diablo2CharacterMode.Expansion) == Diablo2CharacterMode.Expansion) {
                    switch(m_CharacterBytes[27]) {
                        case 0x80:
                        case 0x82:
                        case 0x84:
                        case 0x86:
                        case 0x88:
                            return "Normal";
                        case 0x8a:
                        case 0x8c:
                        case 0x8e:
                        case 0x90:
                        case 0x92:
                            return "Nightmare";
                        case 0x94:
                        case 0x96:
                        case 0x98:
                        case 0x9a:
                        case 0x9c:
                            return "Hell";
                        case 0x9e:
                            return "All Acts";
                        default:
                            return "Unknown Act";
                    }
                }
                else {
                    switch(m_CharacterBytes[27]) {
                        case 0x80:
                        case 0x82:
                        case 0x84:
                        case 0x86:
                            return "Normal";
                        case 0x88:
                        case 0x8a:
                        case 0x8c:
                        case 0x8e:
                            return "Nightmare";
                        case 0x90:
                        case 0x92:
                        case 0x94:
                        case 0x96:
                            return "Hell";
                        case 0x98:
                            return "All Acts";
                        default:
                            return "Unknown Act";
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the text placed before a name from four tables, picked by the Expansion and
        /// Hardcore flags and keyed on offset 27 with the same code layouts as CharacterAct. Every
        /// non-empty result ends in a space, and the lowest difficulty gives "", so the value can
        /// be prefixed to CharacterName directly. Only the highest codes in the two non-hardcore
        /// tables depend on CharacterSex.
        /// </summary>
        public string CharacterNamePrefix {
            get {
                if((CharacterMode & Diablo2CharacterMode.Expansion) == Diablo2CharacterMode.Expansion) {
                    if((CharacterMode & Diablo2CharacterMode.Hardcore) == Diablo2CharacterMode.Hardcore) {
                        // Expansion layout: 0x8a to 0x92 are the second difficulty and 0x94 to
                        // 0x9c the third, each five codes wide.
                        switch(m_CharacterBytes[27]) {
                            case 0x80:
                            case 0x82:
                            case 0x84:
                            case 0x86:
                            case 0x88:
                                return "";
                            case 0x8a:
                            case 0x8c:
                            case 0x8e:
                            case 0x90:
                            case 0x92:
                                return "Destroyer ";
                            case 0x94:
                            case 0x96:
                            case 0x98:
                            case 0x9a:
                            case 0x9c:
                                return "Conquerer ";
                            case 0x9e:
                                return "Guardian ";
                            default:
                                return "Unknown ";
                        }
                    }
                    else {
                        switch(m_CharacterBytes[27]) {
                            case 0x80:
                            case 0x82:
                            case 0x84:
                            case 0x86:
                            case 0x88:
                                return "";
                            case 0x8a:
                            case 0x8c:
                            case 0x8e:
                            case 0x90:
                            case 0x92:
                                return "Slayer ";
                            case 0x94:
                            case 0x96:
                            case 0x98:
                            case 0x9a:
                            case 0x9c:
                                return "Champion ";
                            case 0x9e:
                                if(CharacterSex == Diablo2CharacterSex.Male) {
                                    return "Patriarch ";
                                }
                                else {
                                    return "Matriarch ";
                                }
                            default:
                                return "Unknown ";
                        }
                    }
                }
                else {
                    // The classic tables return short lowercase tags rather than titles, and the
                    // classic hardcore tags have no sex variant.
                    if((CharacterMode & Diablo2CharacterMode.Hardcore) == Diablo2CharacterMode.Hardcore) {
                        switch(m_CharacterBytes[27]) {
                            case 0x80:
                            case 0x82:
                            case 0x84:
                            case 0x86:
                                return "";
                            case 0x88:
                            case 0x8a:
                            case 0x8c:
                            case 0x8e:
                                return "hcnm ";
                            case 0x90:
                            case 0x92:
                            case 0x94:
                            case 0x96:
                                return "hchell ";
                            case 0x98:
                                return "hcall ";
                            default:
                                return "Unknown ";
                        }
                    }
                    else {
                        switch(m_CharacterBytes[27]) {
                            case 0x80:
                            case 0x82:
                            case 0x84:
                            case 0x86:
                                return "";
                            case 0x88:
                            case 0x8a:
                            case 0x8c:
                            case 0x8e:
                                return "scnm ";
                            case 0x90:
                            case 0x92:
                            case 0x94:
                            case 0x96:
                                return "schell ";
                            case 0x98:
                                if(CharacterSex == Diablo2CharacterSex.Male) {
                                    return "scallm ";
                                }
                                else {
                                    return "scallf ";
                                }
                            default:
                                return "Unknown ";
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads offset 30: any value other than 0xff counts as ladder, so 0x00 also counts as
        /// ladder.
        /// </summary>
        public bool CharacterLadder {
            get {
                return (m_CharacterBytes[30] != 0xff);
            }
        }

        /// <summary>
        /// Splits a color byte into a tint level and a color index. The if chain tests the top
        /// three bits from 111 down to 001, and each subtraction clears exactly those bits. As a
        /// result, which equals the byte's top three bits and the remaining value is the low five
        /// bits, 0 to 31. Example: 0xa5 fails the 0xe0 and 0xc0 tests, passes 0xa0, and becomes
        /// index 5 with which = 5, giving "Tinted (5) Blue".
        /// </summary>
        public static string GetColorFromByte(byte characterByte) {
            byte which = 0;
            Color tint = Color.Empty;

            // The order is needed: a later, looser test such as (b & 0x80) == 128 also matches
            // bytes starting with 111. Only because those bytes were already taken here does each
            // later branch see just its own pattern.
            if((characterByte & 0xe0) == 224) {
                characterByte -= 224;
                which = 7;
            }
            else if((characterByte & 0xc0) == 192) {
                characterByte -= 192;
                which = 6;
            }
            else if((characterByte & 0xa0) == 160) {
                characterByte -= 160;
                which = 5;
            }
            else if((characterByte & 0x80) == 128) {
                characterByte -= 128;
                which = 4;
            }
            else if((characterByte & 0x60) == 96) {
                characterByte -= 96;
                which = 3;
            }
            else if((characterByte & 0x40) == 64) {
                characterByte -= 64;
                which = 2;
            }
            else if((characterByte & 0x20) == 32) {
                characterByte -= 32;
                which = 1;
            }
            else {
                which = 0;
            }

            // Maps the low five bits to a named System.Drawing color. Index 0 and indexes 0x16 to
            // 0x1f match no case and leave tint as Color.Empty.
            switch(characterByte) {
                case 0x01:
                    tint = Color.Gray;
                    break;
                case 0x02:
                    tint = Color.DimGray;
                    break;
                case 0x03:
                    tint = Color.DarkGray;
                    break;
                case 0x04:
                    tint = Color.Black;
                    break;
                case 0x05:
                case 0x06:
                case 0x07:
                    tint = Color.Blue;
                    break;
                case 0x08:
                case 0x09:
                case 0x0a:
                    tint = Color.Red;
                    break;
                case 0x0b:
                case 0x0c:
                case 0x0d:
                    tint = Color.Green;
                    break;
                case 0x0e:
                case 0x0f:
                case 0x10:
                case 0x11:
                case 0x2e:
                    tint = Color.Yellow;
                    break;
                case 0x12:
                case 0x13:
                case 0x32:
                    tint = Color.Purple;
                    break;
                case 0x14:
                    tint = Color.Gold;
                    break;
                case 0x15:
                    tint = Color.White;
                    break;
            }

            string colorString;
            // Color.Empty marks no match and yields "Unknown". For example, 0xff becomes which 7
            // and index 31, giving "Tinted (7) Unknown", and 0x00 gives "Normal Unknown". A
            // matched color uses its known name, such as "DimGray" for index 2.
            if(tint != Color.Empty) {
                colorString = tint.Name;
            }
            else {
                colorString = "Unknown";
            }

            // which is 0 for the "Normal" label and 1 to 7 for the numbered "Tinted" labels.
            switch(which) {
                case 0:
                    return "Normal " + colorString;
                case 1:
                    return "Tinted (1) " + colorString;
                case 2:
                    return "Tinted (2) " + colorString;
                case 3:
                    return "Tinted (3) " + colorString;
                case 4:
                    return "Tinted (4) " + colorString;
                case 5:
                    return "Tinted (5) " + colorString;
                case 6:
                    return "Tinted (6) " + colorString;
                case 7:
                    return "Tinted (7) " + colorString;
                default:
                    return "Unknown (" + characterByte + ")";
            }
        }

        /// <summary>
        /// Builds an off-realm instance: RealmName and CharacterName return null, and every
        /// property that reads the byte array throws NullReferenceException, so check OnRealm
        /// before reading character data.
        /// </summary>
        public Diablo2Stats() {
            m_OnRealm = false;
        }
        public Diablo2Stats(string[] data) {
            m_OnRealm = true;

            m_Realm = data[0];
            m_CharacterName = data[1];
            // The array is sized from the string with no minimum length, so a short string fails
            // later, in whichever property reads past its end.
            m_CharacterBytes = new byte[data[2].Length];
            for(int i = 0; i < data[2].Length; i++) {
                m_CharacterBytes[i] = (byte)data[2][i];
            }
        }
    }
}
