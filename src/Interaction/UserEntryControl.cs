/*
 * Holds the user entry list read from users.fbx in the application folder, and Initialize must run
 * before any other member. The MakeEntry overloads and RemoveEntry save at once, while
 * SetGroupsContaining, UpdateName and SetEditNow change memory only and need a later Save. Groups
 * refer to their members by name. GetCumulativeEntry matches a channel user against the entries,
 * then climbs through every group that contains a match, and builds one merged entry holding all
 * of their flags.
 */
using System;
using System.Collections.Generic;
using Telsalia.IO;
using Telsalia.Interface.Users;
using System.Text.RegularExpressions;

namespace Telsalia.Interaction
{
	public static class UserEntryControl
	{
		private static XmlControl<XmlUserRoot> m_XmlControl;
		private static List<XmlEntry> m_EntryList;
		public static List<XmlEntry> EntryList
		{
			get
			{
				return m_EntryList;
			}
		}

		public static void Initialize()
		{
			m_XmlControl = new XmlControl<XmlUserRoot>(Program.ApplicationFolder + @"\users.fbx");
			m_EntryList = m_XmlControl.Document.Users;
			// A nil entry holds nothing, and every lookup reads each entry's name and type.
			m_EntryList.RemoveAll(entry => entry == null);
		}

		public static void Save()
		{
			// Puts the list back on the document before writing it.
			m_XmlControl.Document.Users = m_EntryList;
            m_XmlControl.Save();
        }

		/// <summary>
		/// Runs Initialize again, which creates a new XmlControl for the same path and takes its
		/// Users list in place of the current one.
		/// </summary>
		public static void Reload()
		{
			Initialize();
		}


		/// <summary>
		/// Returns the first entry whose name matches exactly, case included, or null when none
		/// does.
		/// </summary>
		public static XmlEntry GetEntry(string name)
		{
			foreach (XmlEntry entry in m_EntryList)
				if (entry.Name == name)
					return entry;
			return null;
		}

		/// <summary>
		/// Lists the names of group entries whose Members hold entry.Name exactly; entry must not
		/// be null.
		/// </summary>
		public static List<string> GetGroupsContaining(XmlEntry entry)
		{
			List<string> results = new List<string>();

			foreach (XmlEntry _entry in m_EntryList)
				if (_entry.EntryType == XmlEntryType.Group)
					if (_entry.Members.Contains(entry.Name))
						results.Add(_entry.Name);

			return results;
		}

		/// <summary>
		/// Only adds entry to the named groups and never removes it from any others; names that
		/// match no group are ignored, and an existing membership is not repeated.
		/// </summary>
		public static void SetGroupsContaining(XmlEntry entry, List<string> groups)
		{
			foreach (XmlEntry _entry in m_EntryList)
				if (_entry.EntryType == XmlEntryType.Group)
					foreach (string group in groups)
						if (_entry.Name == group)
							if (!_entry.Members.Contains(entry.Name))
								_entry.Members.Add(entry.Name);
		}

		public static void SetEditNow(XmlEntry entry, string user, DateTime now)
		{
			XmlEntryEdit edit = new XmlEntryEdit(user, now);
			entry.Edits.Add(edit);
		}

		/// <summary>
		/// Renames member references inside groups only; the entry's own Name is left to the
		/// caller.
		/// </summary>
		public static void UpdateName(string oldName, string newName)
		{
			foreach (XmlEntry _entry in m_EntryList)
				if (_entry.EntryType == XmlEntryType.Group)
				{
					for (int i = 0; i < _entry.Members.Count; i++)
						if (_entry.Members[i] == oldName)
							_entry.Members[i] = newName;
				}
		}

		/// <summary>
		/// Picks the lowest free number: with NewEntry1 and NewEntry3 taken, it returns NewEntry2.
		/// </summary>
		public static string GetMakeName
		{
			get
			{
				int i = 1;
				while (GetEntry("NewEntry" + i.ToString()) != null)
					i++;

				return "NewEntry" + i.ToString();
			}
		}

		/// <summary>
		/// Makes a User entry with no flags, members or notes, adds it without checking for a
		/// duplicate name, and saves at once.
		/// </summary>
		public static XmlEntry MakeEntry(string name)
		{
			XmlEntry entry = new XmlEntry();

			entry.Name = name;
			entry.EntryType = XmlEntryType.User;

			entry.Has = new XmlEntryHas();
			entry.Has.Flags = new List<string>();

			entry.Members = new List<string>();
			entry.Notes = new List<string>();

			entry.Created = new XmlEntryEdit("User Entry Manager", DateTime.Now);

			m_EntryList.Add(entry);
			Save();

			return entry;
		}

		public static XmlEntry MakeEntry(string name, XmlEntryType type, string[] flags, string by)
		{
			XmlEntry entry = new XmlEntry();

			entry.Name = name;
			entry.EntryType = type;

			entry.Has = new XmlEntryHas();
			entry.Has.Flags = new List<string>();
			foreach (string flag in flags)
				entry.Has.Flags.Add(flag);

			entry.Members = new List<string>();
			entry.Notes = new List<string>();

			entry.Created = new XmlEntryEdit(by, DateTime.Now);

			m_EntryList.Add(entry);
			Save();

			return entry;
		}

		/// <summary>
		/// Also adds the new entry to the group named owner before saving.
		/// </summary>
		public static XmlEntry MakeEntry(string name, XmlEntryType type, string[] flags, string owner, string by)
		{
			XmlEntry entry = new XmlEntry();

			entry.Name = name;
			entry.EntryType = type;

			entry.Has = new XmlEntryHas();
			entry.Has.Flags = new List<string>();
			foreach (string flag in flags)
				entry.Has.Flags.Add(flag);

			entry.Members = new List<string>();
			entry.Notes = new List<string>();

			entry.Created = new XmlEntryEdit(by, DateTime.Now);

			m_EntryList.Add(entry);
			List<string> owners = new List<string>();
			owners.Add(owner);
			SetGroupsContaining(entry, owners);
			Save();

			return entry;
		}

		public static XmlEntry MakeEntry(string name, XmlEntryType type, string[] flags, string[] owners, string by)
		{
			XmlEntry entry = new XmlEntry();

			entry.Name = name;
			entry.EntryType = type;

			entry.Has = new XmlEntryHas();
			entry.Has.Flags = new List<string>();
			foreach (string flag in flags)
				entry.Has.Flags.Add(flag);

			entry.Members = new List<string>();
			entry.Notes = new List<string>();

			entry.Created = new XmlEntryEdit(by, DateTime.Now);

			m_EntryList.Add(entry);
			List<string> _owners = new List<string>();
			foreach (string owner in owners)
				_owners.Add(owner);
			SetGroupsContaining(entry, _owners);
			Save();

			return entry;
		}

		/// <summary>
		/// Group member lists still hold the removed entry's name.
		/// </summary>
		public static void RemoveEntry(XmlEntry entry)
		{
			m_EntryList.Remove(entry);
			Save();
		}

		/// <summary>
		/// Returns null when no entry matches the user; the merged entry it returns is never added
		/// to the list or saved.
		/// </summary>
		public static XmlEntry GetCumulativeEntry(ChannelUser user)
		{
			string username = user.RealUsername;
			List<XmlEntry> matches = new List<XmlEntry>();

			foreach (XmlEntry _entry in m_EntryList)
			{
				switch (_entry.EntryType)
				{
					// These types never match a user directly and count only when they are reached
					// through group membership below.
					case XmlEntryType.Group:
					case XmlEntryType.Phrase:
					case XmlEntryType.GameStat:
					case XmlEntryType.Wc3ClanRank:
						break;

					// The entry name picks a set of client codes: "all" matches every user, even
					// one without a statstring, and any other name is compared upper-cased, so
					// "w2bn" matches W2BN.
					case XmlEntryType.Client:
					{
						// A user seen with no statstring, such as one whispering from outside the
						// channel, has no stats and no client code.
						string code = user.StatString == null ? "" : user.StatString.ClientCode;
						bool isClient;

						switch (_entry.Name.ToLower())
						{
							case "all":
								isClient = true;
								break;
							case "sc":
								isClient = code == "STAR" || code == "SEXP" || code == "JSTR" || code == "SSHR";
								break;
							case "d1":
								isClient = code == "DRTL" || code == "DSHR";
								break;
							case "d2":
								isClient = code == "D2DV" || code == "D2XP";
								break;
							case "wc2":
								isClient = code == "W2BN";
								break;
							case "wc3":
								isClient = code == "WAR3" || code == "W3XP";
								break;
							default:
								isClient = code == _entry.Name.ToUpper();
								break;
						}

						if (isClient)
							matches.Add(_entry);
						break;
					}

					case XmlEntryType.Wc3Clan:
						// Needs a statstring; the clan tag is compared with the entry name
						// ignoring case.
						if (user.StatString != null && user.StatString.ClanTag.Equals(_entry.Name, StringComparison.CurrentCultureIgnoreCase))
							matches.Add(_entry);
						break;

					// User, Cumulative and any other type match by name: first exactly ignoring
					// case, then as a '*' wildcard, then as a "regex::" pattern, so a name
					// containing '*' is never read as a regex.
					default:
						if (_entry.Name.Equals(username, StringComparison.CurrentCultureIgnoreCase))
							matches.Add(_entry);
						else if (_entry.Name.Contains("*"))
						{
							// Regex.Escape turns * and ? into \* and \?, which then become .* and
							// ., so "Bot*" gives ^Bot.*$; a '?' acts as a wildcard only in names
							// that also contain '*'.
							string pattern = "^" + Regex.Escape(_entry.Name).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
							if (Regex.Match(username, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline).Success)
								matches.Add(_entry);
						}
						else if (_entry.Name.StartsWith("regex::") &&
							Regex.Match(username, _entry.Name.Substring(7), RegexOptions.IgnoreCase | RegexOptions.Singleline).Success)
							matches.Add(_entry);
						break;
				}
			}

			if (matches.Count == 0)
				return null;

			List<XmlEntry> collected = new List<XmlEntry>();
			List<string> pending = new List<string>();
			List<string> current;
			List<string> groups;

			foreach (XmlEntry match in matches)
				pending.Add(match.Name);

			// Climbs group membership one level at a time. If Bob matches, group Ops lists Bob and
			// group Admins lists Ops, then collected ends as Bob, Ops, Admins; names already
			// collected are not queued again, so a cycle of groups still ends.
			do
			{
				foreach (string name in pending)
				{
					XmlEntry found = GetEntry(name);
					if (found != null && !collected.Contains(found))
						collected.Add(found);
				}

				// pending is copied before it is cleared, because the next level is built into it
				// while current is being read.
				current = new List<string>(pending);
				pending.Clear();

				foreach (string name in current)
				{
					XmlEntry found = GetEntry(name);
					groups = GetGroupsContaining(found);
					foreach (string group in groups)
						if (group != null && !collected.Contains(GetEntry(group)) && !current.Contains(group))
							pending.Add(group);
				}
			} while (pending.Count > 0);

			if (collected.Count == 0)
				return null;

			XmlEntry cumulative = new XmlEntry();

			// For example "Bob [Bob, sc]" when a user entry and a client entry matched; only the
			// direct matches are named, not the groups.
			cumulative.Name = user.RealUsername + " [" + GetStringFromList(matches) + "]";
			cumulative.EntryType = XmlEntryType.Cumulative;

			cumulative.Has = new XmlEntryHas();
			cumulative.Has.Flags = new List<string>();
			// An entry whose "has" or flags element is missing or nil adds no flags.
			foreach (XmlEntry _entry in collected)
				if (_entry.Has != null && _entry.Has.Flags != null)
					foreach (string flag in _entry.Has.Flags)
						if (!cumulative.Has.Flags.Contains(flag))
							cumulative.Has.Flags.Add(flag);

			cumulative.Members = new List<string>();
			cumulative.Notes = new List<string>();

			cumulative.Created = new XmlEntryEdit();
			cumulative.Created.Time = DateTime.Now;
			cumulative.Created.By = "Cumulative Entry";
			cumulative.Edits = new List<XmlEntryEdit>();

			return cumulative;
		}

		/// <summary>
		/// Joins names with ", ": entries A and B give "A, B", and an empty list gives an empty
		/// string.
		/// </summary>
		private static string GetStringFromList(List<XmlEntry> list)
		{
			string result = "";

			foreach (XmlEntry _entry in list)
				result = result + _entry.Name + ", ";

			if (result != "")
				result = result.Substring(0, result.Length - 2);

			return result;
		}
	}
}
