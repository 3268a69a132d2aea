using System;

namespace Telsalia.IO
{
    /// <summary>
    /// One value read from a settings file, with the global settings' value for the same key as
    /// its fallback. Written values are plain text that the To... methods read back.
    /// </summary>
    public class Setting
    {
        private string m_Value;
        private string m_Global;

        public Setting(string value, string global)
        {
            m_Value = value;
            m_Global = global;
        }

        /// <summary>
        /// The value, else the global value, else null.
        /// </summary>
        public override string ToString()
        {
            return m_Value ?? m_Global;
        }

        public string ToString(string defaultValue)
        {
            return ToString() ?? defaultValue;
        }

        public int ToInteger(int defaultValue)
        {
            int value;
            return int.TryParse(ToString(), out value) ? value : defaultValue;
        }

        /// <summary>
        /// Reads "True"/"False" in any case, or a number, where anything but 0 is true.
        /// </summary>
        public bool ToBoolean(bool defaultValue)
        {
            bool value;
            int number;
            string text = ToString();
            if (bool.TryParse(text, out value))
                return value;
            if (int.TryParse(text, out number))
                return number != 0;
            return defaultValue;
        }

        public FCSSetting ToFCSSetting(FCSSetting defaultValue)
        {
            string text = ToString();
            return (text == null ? null : FCSSetting.FromString(text)) ?? defaultValue;
        }

        public static Setting FromString(string value)
        {
            return new Setting(value, null);
        }

        public static Setting FromBoolean(bool value)
        {
            return new Setting(value.ToString(), null);
        }

        public static Setting FromInteger(int value)
        {
            return new Setting(value.ToString(), null);
        }
    }
}
