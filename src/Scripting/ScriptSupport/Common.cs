/*
 * Helpers for scripts: the global command trigger, the program version, English list joining, and
 * user-entry lookup by channel user or by name in a profile's channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telsalia.Interface.Users;
using Telsalia.Interaction;
using Telsalia.Profiles;

namespace Telsalia.Scripting.ScriptSupport
{
    public static class Common
    {
        public static string Trigger
        {
            // Reads the trigger from the global profile with a "!" default, not from a single
            // profile.
            get { return ProfileControl.Global.GetSetting("Commands", "Trigger").ToString("!"); }
        }

        public static string Version
        {
            get { return Properties.Resources.Version; }
        }

        /// <summary>
        /// Turns each item into text with ToString, then joins the texts as the string overload
        /// does.
        /// </summary>
        public static string FormatListAsString<T>(List<T> list)
        {
            List<string> strings = new List<string>();
            foreach (T t in list)
            {
                strings.Add(t.ToString());
            }
            return FormatListAsString(strings);
        }

        /// <summary>
        /// Examples: no items gives null, ["a"] gives "a", ["a", "b"] gives "a and b", and ["a",
        /// "b", "c"] gives "a, b, and c".
        /// </summary>
        public static string FormatListAsString(List<string> list)
        {
            if (list.Count == 0)
            {
                return null;
            }
            else if (list.Count == 1)
            {
                return list[0];
            }
            else if (list.Count == 2)
            {
                return list[0] + " and " + list[1];
            }
            else
            {
                return string.Join(", ", list.ToArray(), 0, list.Count - 1) +
                    ", and " + list[list.Count - 1];
            }
        }

        /// <summary>
        /// Finds the name among the profile's channel users, then returns that user's cumulative
        /// entry, the same one CheckAccess reads.
        /// </summary>
        public static XmlEntry GetUserEntry(string username, Profile profile)
        {
            return GetUserEntry(frmProfile.GetForm(profile).Channel.GetUser(username));
        }

        public static XmlEntry GetUserEntry(ChannelUser user)
        {
            return UserEntryControl.GetCumulativeEntry(user);
        }
    }
}
