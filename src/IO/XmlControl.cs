/*
 * Keeps one object of type T tied to an XML file. The constructor loads the object, Save writes it
 * back with XmlSerializer, Delete removes the file, and setting Path moves the file on disk. File
 * errors are shown in a message box instead of being passed to the caller. On load errors the
 * document falls back to a new T, while Save, Delete and the Path setter offer Retry, which calls
 * the same member again.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace Telsalia.IO
{
    /// <summary>
    /// T must be a class with a parameterless constructor, which the empty-file and failed-load
    /// cases use to build a blank document.
    /// </summary>
    public class XmlControl<T> where T : class, new()
    {
        private string m_Path;
        private T m_Document;

        public T Document
        {
            get { return m_Document; }
            set { m_Document = value; }
        }
        public string Path
        {
            get { return m_Path; }
            // Assigning Path moves the file from the old path to the new one. m_Path takes the new
            // value whether the move worked or the user chose Cancel, and Retry runs the whole
            // setter again.
            set
            {
                try
                {
                    File.Move(m_Path, value);
                }
                catch (IOException excs)
                {
                    if (MessageBox.Show("File.Move() Exception:\r\n" + excs.ToString(), "Telsalia", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                    {
                        Path = value;
                        return;
                    }
                }
                m_Path = value;
            }
        }

        /// <summary>
        /// A missing folder is created, a missing file is created empty, a zero-length file gives a
        /// new T, and any other file is deserialized. After an IOException in these steps, or any
        /// exception while reading, a message box is shown and Document becomes a new T.
        /// </summary>
        public XmlControl(string path)
        {
            m_Path = path;
            if (!Directory.Exists(new FileInfo(path).DirectoryName))
            {
                try
                {
                    Directory.CreateDirectory(new FileInfo(path).DirectoryName);
                }
                catch (IOException excs)
                {
                    MessageBox.Show("Directory.CreateDirectory() Exception:\r\n" + excs.ToString(), "Telsalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    m_Document = new T();
                    // If the folder can't be created, returning here skips the file checks, so no
                    // file is made.
                    return;
                }
            }
            if (!File.Exists(path))
            {
                try
                {
                    // The empty file is created right away so that later Save and Path calls find
                    // a file; disposing at once releases the handle.
                    File.CreateText(path).Dispose();
                    m_Document = new T();
                }
                catch (IOException excs) { MessageBox.Show("File.CreateText() Exception:\r\n" + excs.ToString(), "Telsalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); m_Document = new T(); }
            }
            else
            {
                try
                {
                    // A zero-length file, such as one created empty by this constructor on an
                    // earlier run, isn't deserialized and yields a blank document instead.
                    if (new FileInfo(path).Length == 0)
                    {
                        m_Document = new T();
                    }
                    else
                    {
                        using (StreamReader rs = new StreamReader(m_Path))
                        {
                            m_Document = (T)new XmlSerializer(typeof(T)).Deserialize(rs);
                            rs.Close();
                        }
                    }
                }
                catch (Exception excs) { MessageBox.Show("XmlSerializer.Deserialize() Exception:\r\n" + excs.ToString(), "Telsalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation); m_Document = new T(); }
            }
        }

        /// <summary>
        /// Overwrites the whole file with the current Document. Only IOException is caught, and
        /// choosing Retry calls Save again.
        /// </summary>
        public void Save()
        {
            try
            {
                using (StreamWriter ws = new StreamWriter(m_Path))
                {
                    new XmlSerializer(typeof(T)).Serialize(ws, m_Document);
                    ws.Close();
                }
            }
            catch (IOException excs)
            {
                if (MessageBox.Show("XmlSerializer.Serialize() Exception:\r\n" + excs.ToString(), "Telsalia", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                {
                    Save();
                    return;
                }
            }
        }

        public void Delete()
        {
            try { File.Delete(m_Path); }
            catch (IOException excs)
            {
                if (MessageBox.Show("File.Delete() Exception:\r\n" + excs.ToString(), "Telsalia", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                {
                    Delete();
                }
            }
        }
    }
}
