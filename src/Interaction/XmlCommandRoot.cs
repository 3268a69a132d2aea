using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Telsalia.Interaction
{
    /// <summary>
    /// Root of the saved commands file: the commands and the flags they may require.
    /// </summary>
    [XmlRootAttribute("TelsaliaCommands", Namespace = "", IsNullable = false)]
    public class XmlCommandRoot
    {
        [XmlAttribute("version")]
        public double Version = 1;

        [XmlArray("commands"), XmlArrayItem("command", typeof(XmlCommand))]
        public List<XmlCommand> Commands = new List<XmlCommand>();

        [XmlArray("flags"), XmlArrayItem("flag", typeof(XmlFlag))]
        public List<XmlFlag> Flags = new List<XmlFlag>();
    }

    [Serializable]
    public class XmlCommand
    {
        [XmlAttribute("name")]
        public string Name;

        /// <summary>
        /// "Script.function": the script and the function in it that the command calls.
        /// </summary>
        [XmlAttribute("function")]
        public string Function;

        /// <summary>
        /// The names the command answers to, matched in lower case.
        /// </summary>
        [XmlArray("aliases"), XmlArrayItem("alias")]
        public List<string> Aliases = new List<string>();

        [XmlElement("requires")]
        public XmlCmdRequires Requires = new XmlCmdRequires();

        [XmlElement("description")]
        public string Description;

        /// <summary>
        /// The names of the arguments the command takes, in order; CheckSyntax holds the typed
        /// arguments against them.
        /// </summary>
        [XmlArray("syntax"), XmlArrayItem("argument")]
        public List<string> Arguments = new List<string>();

        [XmlIgnore]
        public string ScriptToCall
        {
            get { return Function.Split('.')[0]; }
        }

        /// <summary>
        /// The part after the first '.', or the whole function when it holds none.
        /// </summary>
        [XmlIgnore]
        public string FunctionToCall
        {
            get { return Function.Contains(".") ? Function.Substring(Function.IndexOf('.') + 1) : Function; }
        }
    }

    [Serializable]
    public class XmlCmdRequires
    {
        [XmlArray("flags"), XmlArrayItem("flag")]
        public List<string> Flags = new List<string>();

        [XmlAttribute("check")]
        public XmlCmdCheckType Check = XmlCmdCheckType.Or;
    }

    [Serializable]
    public class XmlFlag
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlElement("description")]
        public string Description;
    }
}
