/*
 * Keeps the commands and flags read from a commands file through XmlControl in memory and writes
 * them back on demand. Initialize must run before any other member, because the lists and the XML
 * handle start out null. Making or removing a command saves the file at once.
 */
using System;
using System.Collections.Generic;

using Telsalia.IO;

namespace Telsalia.Interaction
{
	public static class CommandControl
	{
		private static XmlControl<XmlCommandRoot> m_XmlControl;
		private static List<XmlCommand> m_CommandList;
		private static List<XmlFlag> m_FlagsList;

		public static List<XmlCommand> CommandList
		{
			get { return m_CommandList; }
			set { m_CommandList = value; }
		}

		public static List<XmlFlag> FlagsList
		{
			get { return m_FlagsList; }
			set { m_FlagsList = value; }
		}

		public static void Initialize()
		{
			// Reload calls this again, which replaces both lists with fresh ones read from the
			// file and drops any unsaved edits.
			m_XmlControl = new XmlControl<XmlCommandRoot>(Program.ApplicationFolder + @"\commands.fbx");

			m_CommandList = m_XmlControl.Document.Commands;
			m_FlagsList = m_XmlControl.Document.Flags;
		}

		public static void Save()
		{
			// The lists are copied back first because the setters may have replaced them with
			// other instances.
			m_XmlControl.Document.Commands = CommandList;
			m_XmlControl.Document.Flags = FlagsList;

			m_XmlControl.Save();
		}

		public static void Reload()
		{
			Initialize();
		}

		public static XmlCommand GetEntry(string name)
		{
			// This is a linear, case-sensitive scan where the first match wins, and it returns
			// null when no command has the name.
			foreach (XmlCommand c in m_CommandList)
			{
				if (c.Name == name)
				{
					return c;
				}
			}

			return null;
		}

		public static string GetMakeName
		{
			get
			{
				// This yields the lowest free number, so a gap is filled first: with NewCommand1
				// and NewCommand3 taken, it returns NewCommand2.
				int i = 1;
				while (GetEntry("NewCommand" + i.ToString()) != null)
				{
					i++;
				}

				return "NewCommand" + i.ToString();
			}
		}

		public static XmlCommand MakeCommand(string name)
		{
			XmlCommand comm = new XmlCommand();
			comm.Name = name;
			comm.Function = "ScriptName.functionName";
			comm.Requires = new XmlCmdRequires();
			comm.Requires.Flags = new List<string>();
			comm.Aliases = new List<string>();
			comm.Description = "";

			m_CommandList.Add(comm);
			Save();

			return comm;
		}

		public static void RemoveEntry(XmlCommand command)
		{
			m_CommandList.Remove(command);
			Save();
		}
	}
}
