// Stand-in for the MBNCSUtil library, which no package registry serves: formats packet bytes as
// a hex dump for display.
using System.Text;

namespace MBNCSUtil
{
    public static class DataFormatter
    {
        /// <summary>
        /// Sixteen bytes a line: the offset, the bytes in hex, then the printable characters with
        /// a dot for each other byte.
        /// </summary>
        public static string Format(byte[] data)
        {
            StringBuilder text = new StringBuilder();
            for (int line = 0; line < data.Length; line += 16)
            {
                StringBuilder chars = new StringBuilder();
                text.Append(line.ToString("X4")).Append("  ");
                for (int i = line; i < line + 16; i++)
                {
                    if (i < data.Length)
                    {
                        text.Append(data[i].ToString("X2")).Append(' ');
                        chars.Append(data[i] >= 0x20 && data[i] < 0x7F ? (char)data[i] : '.');
                    }
                    else
                    {
                        text.Append("   ");
                    }
                }
                text.Append(' ').Append(chars);
                if (line + 16 < data.Length) text.AppendLine();
            }
            return text.ToString();
        }
    }
}
