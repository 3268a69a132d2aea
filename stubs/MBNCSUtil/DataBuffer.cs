// Stand-in for the MBNCSUtil library, which no package registry serves: a growing buffer that
// writes little-endian values and null-terminated strings for packets. Only the members that
// Telsalia calls are here.
using System;
using System.Collections.Generic;
using System.Text;

namespace MBNCSUtil
{
    public class DataBuffer
    {
        private readonly List<byte> m_Data = new List<byte>();

        public void InsertByte(byte value) { m_Data.Add(value); }

        public void InsertByteArray(byte[] value) { m_Data.AddRange(value); }

        public void InsertInt16(short value) { m_Data.AddRange(BitConverter.GetBytes(value)); }

        public void InsertInt32(int value) { m_Data.AddRange(BitConverter.GetBytes(value)); }

        /// <summary>
        /// Writes a four-character code as its ASCII bytes in reverse, as the protocol sends
        /// product and platform codes ("STAR" goes out as "RATS").
        /// </summary>
        public void InsertDwordString(string value)
        {
            byte[] code = Encoding.ASCII.GetBytes(value.PadRight(4, '\0').Substring(0, 4));
            Array.Reverse(code);
            m_Data.AddRange(code);
        }

        public void InsertCString(string value)
        {
            m_Data.AddRange(Encoding.UTF8.GetBytes(value ?? ""));
            m_Data.Add(0);
        }

        public byte[] GetData() { return m_Data.ToArray(); }
    }
}
