using System;
using System.Collections.Generic;
using System.IO;

namespace Telsalia.Profiles
{
    /// <summary>
    /// Keeps the global settings and the profiles, the *.fbp files in the application folder. The
    /// global settings are the file global.fbp, which every profile falls back to and which is not
    /// listed as a profile.
    /// </summary>
    public static class ProfileControl
    {
        private const string GlobalName = "global";

        private static Profile m_Global;
        private static List<Profile> m_Profiles;

        public static Profile Global
        {
            get { return m_Global; }
        }

        /// <summary>
        /// The profiles whose files still exist, so a deleted profile drops out.
        /// </summary>
        public static List<Profile> Profiles
        {
            get { return m_Profiles.FindAll(p => File.Exists(p.IniParser.Path)); }
        }

        public static List<Profile> GetOpenProfiles
        {
            get { return m_Profiles.FindAll(p => p.Open); }
        }

        public static void Initialize()
        {
            m_Global = new Profile(GlobalName, null);
            m_Profiles = new List<Profile>();
            foreach (FileInfo file in new DirectoryInfo(Program.ApplicationFolder).GetFiles("*.fbp"))
            {
                string name = Path.GetFileNameWithoutExtension(file.Name);
                if (!name.Equals(GlobalName, StringComparison.OrdinalIgnoreCase))
                    m_Profiles.Add(Load(name));
            }
        }

        /// <summary>
        /// Returns null when no profile has that name; names match in any case.
        /// </summary>
        public static Profile GetProfile(string name)
        {
            return Profiles.Find(p => p.ProfileName.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns the profile of that name, made (with its file) when there is none. A profile
        /// that is not open is read again from its file, which an import may have replaced.
        /// </summary>
        public static Profile MakeProfile(string name)
        {
            Profile profile = GetProfile(name);
            if (profile == null || !profile.Open)
            {
                m_Profiles.RemoveAll(p => p.ProfileName.Equals(name, StringComparison.OrdinalIgnoreCase));
                profile = Load(name);
                m_Profiles.Add(profile);
            }
            return profile;
        }

        /// <summary>
        /// A profile reads the file named after its lower-cased name; a file whose name differs
        /// from that only in case (one copied in on a case-sensitive file system) is renamed to it
        /// first.
        /// </summary>
        private static Profile Load(string name)
        {
            string path = Path.Combine(Program.ApplicationFolder, name + ".fbp");
            string lower = Path.Combine(Program.ApplicationFolder, name.ToLower() + ".fbp");
            if (path != lower && File.Exists(path) && !File.Exists(lower))
                File.Move(path, lower);
            return new Profile(name, m_Global);
        }

        /// <summary>
        /// Opens each profile whose General/LoadOnStart setting is on and that is not open yet
        /// (a command-line import may have opened it).
        /// </summary>
        public static void LoadOnTelsaliaStart(frmMain main)
        {
            foreach (Profile profile in Profiles)
            {
                if (!profile.Open && profile.GetSetting("General", "LoadOnStart").ToBoolean(false))
                    main.OpenProfile(profile.ProfileName);
            }
        }
    }
}
