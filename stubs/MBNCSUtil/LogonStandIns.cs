// Plain stand-ins for the logon work of the MBNCSUtil library, which no package registry serves:
// checking the game's files against the server's formula, decoding a CD key and hashing the
// password. They read no game files and decode nothing; they only give the logon packets values
// made from their inputs, which is all that the stand-in Battle.net server (stubs/BnetServer)
// looks at.
using System;
using System.Security.Cryptography;
using System.Text;

namespace MBNCSUtil
{
    public static class CheckRevision
    {
        /// <summary>
        /// Stand-in for the game-file check: a checksum of the formula and the archive name.
        /// </summary>
        public static int DoCheckRevision(string formula, string archiveName)
        {
            byte[] hash = CdKey.Hash(Encoding.ASCII.GetBytes(formula + "|" + archiveName));
            return BitConverter.ToInt32(hash, 0);
        }
    }

    public class CdKey
    {
        private readonly string m_Key;

        /// <summary>
        /// Stand-in for CD-key decoding: dashes and spaces are dropped and letters upper-cased.
        /// </summary>
        public CdKey(string key)
        {
            m_Key = (key ?? "").Replace("-", "").Replace(" ", "").ToUpperInvariant();
        }

        public int Product { get { return m_Key.Length; } }

        /// <summary>
        /// The key's public value: here a checksum of the key text.
        /// </summary>
        public int Value1 { get { return BitConverter.ToInt32(Hash(Encoding.ASCII.GetBytes(m_Key)), 0) & 0x7FFFFFFF; } }

        public byte[] GetHash(int clientToken, int serverToken)
        {
            return Hash(Combine(clientToken, serverToken, m_Key));
        }

        internal static byte[] Combine(int clientToken, int serverToken, string text)
        {
            DataBuffer buffer = new DataBuffer();
            buffer.InsertInt32(clientToken);
            buffer.InsertInt32(serverToken);
            buffer.InsertByteArray(Encoding.UTF8.GetBytes(text));
            return buffer.GetData();
        }

        internal static byte[] Hash(byte[] data)
        {
            using (SHA1 sha = SHA1.Create())
                return sha.ComputeHash(data);
        }
    }

    public static class OldAuth
    {
        /// <summary>
        /// Stand-in for the protocol's own password hash: SHA-1 of the password, then of both
        /// tokens and that hash.
        /// </summary>
        public static byte[] DoubleHashPassword(string password, int clientToken, int serverToken)
        {
            string once = Convert.ToBase64String(CdKey.Hash(Encoding.UTF8.GetBytes(password.ToLowerInvariant())));
            return CdKey.Hash(CdKey.Combine(clientToken, serverToken, once));
        }
    }
}
