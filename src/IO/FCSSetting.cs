using System;
using System.Drawing;
using System.Globalization;

namespace Telsalia.IO
{
    /// <summary>
    /// A font, colour and style choice for one kind of text. ToString gives
    /// "family,fontstyle,forecolor,backcolor,styletype,\"template\"", which FromString reads back;
    /// the template is quoted last so that spaces at its ends survive the trimming of settings
    /// files.
    /// </summary>
    public class FCSSetting
    {
        private string m_FontFamily;
        private FontStyle m_FontStyle;
        private Color m_ColorFore;
        private Color m_ColorBack;
        private FCSStyle m_StyleType;
        private string m_StyleCustom;

        public string FontFamily { get { return m_FontFamily; } }
        public FontStyle FontStyle { get { return m_FontStyle; } }
        public Color ColorFore { get { return m_ColorFore; } }
        public Color ColorBack { get { return m_ColorBack; } }
        public FCSStyle StyleType { get { return m_StyleType; } }
        public string StyleCustom { get { return m_StyleCustom; } }

        public FCSSetting(string fontFamily, FontStyle fontStyle, Color colorFore, Color colorBack, FCSStyle styleType, string styleCustom)
        {
            m_FontFamily = fontFamily;
            m_FontStyle = fontStyle;
            m_ColorFore = colorFore;
            m_ColorBack = colorBack;
            m_StyleType = styleType;
            m_StyleCustom = styleCustom;
        }

        public override string ToString()
        {
            return (m_FontFamily ?? "") + "," + ((int)m_FontStyle).ToString() + "," + ColorToString(m_ColorFore) + "," +
                ColorToString(m_ColorBack) + "," + m_StyleType.ToString() + "," + (m_StyleCustom == null ? "" : "\"" + m_StyleCustom + "\"");
        }

        /// <summary>
        /// Returns null when the text is not in the form ToString writes.
        /// </summary>
        public static FCSSetting FromString(string text)
        {
            if (text == null)
                return null;
            string[] parts = text.Split(new char[] { ',' }, 6);
            int fontStyle;
            FCSStyle styleType;
            if (parts.Length != 6 || !int.TryParse(parts[1], out fontStyle) || !Enum.TryParse(parts[4], out styleType))
                return null;
            string custom = parts[5].Length >= 2 && parts[5].StartsWith("\"") && parts[5].EndsWith("\"") ? parts[5].Substring(1, parts[5].Length - 2) : null;
            return new FCSSetting(parts[0] == "" ? null : parts[0], (FontStyle)fontStyle, ColorFromString(parts[2]), ColorFromString(parts[3]), styleType, custom);
        }

        /// <summary>
        /// Named colours by name, others as ARGB hex, and Color.Empty as nothing.
        /// </summary>
        private static string ColorToString(Color color)
        {
            if (color.IsEmpty)
                return "";
            return color.IsNamedColor ? color.Name : color.ToArgb().ToString("X8");
        }

        private static Color ColorFromString(string text)
        {
            int argb;
            if (text == "")
                return Color.Empty;
            Color named = Color.FromName(text);
            if (named.IsKnownColor)
                return named;
            return int.TryParse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb) ? Color.FromArgb(argb) : Color.Empty;
        }
    }
}
