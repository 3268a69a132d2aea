using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telsalia.Interface.Conversations
{
    /// <summary>
    /// Root of a saved conversation log (Logs\profile\yyyy-MM-dd.fbf).
    /// </summary>
    [XmlRootAttribute("TelsaliaConversation", Namespace = "", IsNullable = false)]
    public class XmlConversationRoot
    {
        [XmlAttribute("version")]
        public double Version = 1;

        [XmlElement("conversation")]
        public XmlConversation Conversation;
    }

    [Serializable]
    public class XmlConversation
    {
        [XmlAttribute("profile")]
        public string ProfileName;

        [XmlAttribute("started")]
        public DateTime Started;

        /// <summary>
        /// A null line marks where a session closed, and is kept.
        /// </summary>
        [XmlArray("lines"), XmlArrayItem("line", typeof(XmlLine), IsNullable = true)]
        public List<XmlLine> Lines = new List<XmlLine>();
    }

    [Serializable]
    public class XmlLine
    {
        [XmlAttribute("stamp")]
        public DateTime Stamp;

        [XmlElement("node")]
        public List<XmlTextNode> TextNodes = new List<XmlTextNode>();
    }

    [Serializable]
    public class XmlTextNode
    {
        /// <summary>
        /// A style number (FCSObjects) or a stored FCSSetting.
        /// </summary>
        [XmlAttribute("style")]
        public string Style;

        [XmlAttribute("text")]
        public string Text;
    }
}
