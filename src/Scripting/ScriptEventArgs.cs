using System;
using Telsalia.Interaction;

namespace Telsalia.Scripting
{
    /// <summary>
    /// The one argument that every script function is called with.
    /// </summary>
    public class ScriptEventArgs : EventArgs
    {
        private ScriptData m_Data;

        public ScriptData Data
        {
            get { return m_Data; }
        }

        public ScriptEventArgs(ScriptData data)
        {
            m_Data = data;
        }
    }

    /// <summary>
    /// Where a call came from and the values it was made with. A command's call holds its
    /// CommandSource and its arguments (args[0] being the command's name).
    /// </summary>
    public class ScriptData
    {
        private CommandSource m_Source;
        private object[] m_Parameters;

        public CommandSource Source
        {
            get { return m_Source; }
        }

        public object[] Parameters
        {
            get { return m_Parameters; }
        }

        public ScriptData(CommandSource source, object[] parameters)
        {
            m_Source = source;
            m_Parameters = parameters;
        }
    }

    /// <summary>
    /// An exception thrown inside a script function, wrapped for the caller.
    /// </summary>
    public class ScriptException : Exception
    {
        public ScriptException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
