// Stand-in for the MBNCSUtil library, which no package registry serves: reads little-endian
// values and null-terminated strings from a received packet, front to back.
using System;
using System.Text;

namespace MBNCSUtil
{
    public class DataReader
    {
        private readonly byte[] m_Data;
        private int m_Index;

        public DataReader(byte[] data)
        {
            m_Data = data;
        }

        public byte ReadByte() { return m_Data[m_Index++]; }

        public short ReadInt16()
        {
            short value = BitConverter.ToInt16(m_Data, m_Index);
            m_Index += 2;
            return value;
        }

        public int ReadInt32()
        {
            int value = BitConverter.ToInt32(m_Data, m_Index);
            m_Index += 4;
            return value;
        }

        public byte[] ReadByteArray(int count)
        {
            byte[] value = new byte[count];
            Array.Copy(m_Data, m_Index, value, 0, count);
            m_Index += count;
            return value;
        }

        /// <summary>
        /// Reads a four-character code stored reversed ("RATS" reads as "STAR").
        /// </summary>
        public string ReadDwordString()
        {
            byte[] code = ReadByteArray(4);
            Array.Reverse(code);
            return Encoding.ASCII.GetString(code).TrimEnd('\0');
        }

        /// <summary>
        /// Reads up to the next zero byte, which is consumed; a string with no terminator runs to
        /// the end of the data.
        /// </summary>
        public string ReadCString()
        {
            int end = Array.IndexOf(m_Data, (byte)0, m_Index);
            if (end < 0) end = m_Data.Length;
            string value = Encoding.UTF8.GetString(m_Data, m_Index, end - m_Index);
            m_Index = Math.Min(end + 1, m_Data.Length);
            return value;
        }
    }
}
