/*
 * Wraps one profile's settings file, named after the profile with a ".fbp" extension in the
 * application folder, and sends every read and write through its INIControl. The typed SetSetting
 * overloads turn their value into a Setting and end in the four-argument form with overwrite set
 * to true. The string-list helpers store a list as a count key plus numbered keys.
 */
using System;
using System.IO;
using Telsalia.IO;
using System.Collections.Generic;

namespace Telsalia.Profiles
{
    public class Profile
    {
        private string m_Name;
        private bool m_Open;
        private INIControl m_IniParser;

        public bool Open { get { return m_Open; } set { m_Open = value; } }
        public INIControl IniParser { get { return m_IniParser; } }
        /// <summary>
        /// Setting the name also changes the INIControl path, using the value as given, without the
        /// lowercasing the constructor applies.
        /// </summary>
        public string ProfileName { get { return m_Name; } set { m_IniParser.Path = Program.ApplicationFolder + "\\" + value + ".fbp"; m_Name = value; } }

        /// <summary>
        /// When a global profile is given, its INIControl is handed to this profile's INIControl.
        /// The file name is lowercased, so the name "Work" maps to "work.fbp".
        /// </summary>
        public Profile(string name, Profile global)
        {
            m_Name = name;
            if (global == null)
            {
                m_IniParser = new INIControl(Program.ApplicationFolder + "\\" + name.ToLower() + ".fbp", null);
            }
            else
            {
                m_IniParser = new INIControl(Program.ApplicationFolder + "\\" + name.ToLower() + ".fbp", global.IniParser);
            }
        }

        public bool SetSetting(string section, string setting, Setting newValue, bool overwrite) { return m_IniParser.SetSetting(section, setting, newValue, overwrite); }
        public bool SetSetting(string section, string setting, Setting newValue) { return SetSetting(section, setting, newValue, true); }
        public bool SetSetting(string section, string setting, string newValue) { return SetSetting(section, setting, Setting.FromString(newValue)); }
        public bool SetSetting(string section, string setting, bool newValue) { return SetSetting(section, setting, Setting.FromBoolean(newValue)); }
        public bool SetSetting(string section, string setting, int newValue) { return SetSetting(section, setting, Setting.FromInteger(newValue)); }

        public bool SetSetting(string section, string setting, FCSSetting newValue) { return SetSetting(section, setting, Setting.FromString(newValue.ToString())); }
        public Setting GetSetting(string section, string setting) { return IniParser.GetSetting(section, setting); }
        /// <summary>
        /// A list {"a","b"} under itemName "Host" is written as HostCount=2, Host1=a and Host2=b,
        /// with 1-based keys, and the file is saved at once.
        /// </summary>
        public void SetSettingStringList(string section, string itemName, List<string> list)
        {
            SetSetting(section, itemName + "Count", list.Count);
            for (int i = 1; i <= list.Count; i++)
            {
                SetSetting(section, itemName + i.ToString(), list[i - 1]);
            }
            SaveSettings();
        }
        /// <summary>
        /// Reads back the layout written by SetSettingStringList: the Count key gives c, then keys
        /// 1 to c are read in order. When c is 0 the list is empty.
        /// </summary>
        public List<string> GetSettingStringList(string section, string itemName)
        {
            int c = GetSetting(section, itemName + "Count").ToInteger(0);
            List<string> l = new List<string>(c);
            for (int i = 1; i <= c; i++)
            {
                l.Add(GetSetting(section, itemName + i.ToString()).ToString());
            }
            return l;
        }
        public void SaveSettings() { IniParser.SaveSettings(); }
        
        public void Delete()
        {
            IniParser.Delete();
        }

        /// <summary>
        /// Finds the open window for this profile by its title, which must begin with the profile
        /// name followed by " - ". Returns null if no title matches; a matching form that isn't a
        /// frmProfile fails the cast.
        /// </summary>
        internal frmProfile GetForm()
        {
            foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
            {
                if (f.Text.StartsWith(ProfileName + " - "))
                {
                    return (frmProfile)f;
                }
            }

            return null;
        }
    }
}
