/*
 * Defines the XML shape of the user list read and written with XmlSerializer. A TelsaliaUsers root
 * holds a version attribute and a list of entries. Each entry has a name, a type, notes, creation
 * and edit records, member names and a set of flags. The flags in Has are what CheckAccess
 * compares with a command's required flags.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telsalia.Interaction
{
    [XmlRootAttribute("TelsaliaUsers", Namespace = "", IsNullable=false)]
    public class XmlUserRoot
    {
        [XmlAttribute("version")]
        public double Version = 1;

        [XmlArray("users"), XmlArrayItem("entry", typeof(XmlEntry), IsNullable=true)]
        public List<XmlEntry> Users = new List<XmlEntry>();
    }

    [Serializable]
    public class XmlEntry
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("type")]
        public XmlEntryType EntryType;

        [XmlArray("notes", IsNullable = true), XmlArrayItem("note", IsNullable=false)]
        public List<string> Notes;

        [XmlElement("created")]
        public XmlEntryEdit Created;

        [XmlElement("has", typeof(XmlEntryHas), IsNullable = true)]
        public XmlEntryHas Has;

        [XmlArray("members"), XmlArrayItem("entry", typeof(string))]
        public List<string> Members = new List<string>();

        [XmlArray("edits"), XmlArrayItem("edited", typeof(XmlEntryEdit))]
        public List<XmlEntryEdit> Edits = new List<XmlEntryEdit>();
    }

    [Serializable]
    public class XmlEntryEdit
    {
        [XmlElement("time")]
        public DateTime Time;

        [XmlElement("by")]
        public string By;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to build these records while
        /// reading.
        /// </summary>
        public XmlEntryEdit()
        {
        }

        internal XmlEntryEdit(string user, DateTime time)
        {
            By = user;
            Time = time;
        }
    }

    [Serializable]
    public class XmlEntryHas
    {
        [XmlArray("flags", IsNullable=true), XmlArrayItem("flag", IsNullable=false)]
        public List<string> Flags = new List<string>();
    }
}
