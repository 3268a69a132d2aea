/*
 * Keeps the settings of one UTF-8 INI-style file in memory as section-to-key-to-value
 * dictionaries. The constructor creates the folder and an empty file when they are missing, and
 * otherwise reads the file through LoadSettings. SetSetting changes memory only, and SaveSettings
 * then rewrites the whole file. GetSetting pairs the local value with the one under the same
 * section and key in an optional global INIControl, which may itself have a global. Section names
 * are stored trimmed and upper-cased, while keys are only trimmed and so stay case-sensitive; each
 * file failure is shown in a message box whose Retry runs the same operation again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace Telsalia.IO
{
    public class INIControl
    {
        private Dictionary<string, Dictionary<string, string>> m_Settings = new Dictionary<string, Dictionary<string, string>>();
        private INIControl m_Global = null;

        private string m_Path;
        public string Path
        {
            get
            {
                return m_Path;
            }
            set
            {
                // The file on disk is moved first, and File.Move throws an IOException when the
                // target already exists.
                try
                {
                    File.Move(m_Path, value);
                }
                catch (IOException ex)
                {
                    if (MessageBox.Show("File.Move() Exception:\r\n" + ex.ToString(), "Telsalia",
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                    {
                        // Retry re-enters this setter, which sets m_Path itself, so this call
                        // returns at once.
                        Path = value;
                        return;
                    }
                }

                m_Path = value;
            }
        }

        public INIControl(string path, INIControl global)
        {
            m_Global = global;
            m_Path = path;

            if (!Directory.Exists(new FileInfo(path).DirectoryName))
            {
                try
                {
                    Directory.CreateDirectory(new FileInfo(path).DirectoryName);
                }
                catch (IOException ex)
                {
                    MessageBox.Show("Directory.CreateDirectory() Exception:\r\n" + ex.ToString(), "Telsalia",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // When the folder cannot be made, the file is neither created nor read, so the
                    // object starts empty while Path still names the file.
                    return;
                }
            }

            if (!File.Exists(path))
            {
                try
                {
                    // The writer is disposed at once so the new file is not left open; an empty
                    // file has nothing to load, which is why LoadSettings runs only in the else
                    // branch.
                    File.CreateText(path).Dispose();
                }
                catch (IOException ex)
                {
                    MessageBox.Show("File.CreateText() Exception:\r\n" + ex.ToString(), "Telsalia",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

            else
                LoadSettings();
        }

        /// <summary>
        /// Merges the file over the existing dictionaries without clearing them, so a second call
        /// keeps keys that have since left the file.
        /// </summary>
        public void LoadSettings()
        {
            try
            {
                // Setting lines that come before the first header go into GENERAL.
                string section = "GENERAL";
                string key = null;
                string value = null;

                string[] parts;
                string[] lines = File.ReadAllLines(m_Path, Encoding.UTF8);

                foreach (string line in lines)
                {
                    // Any trimmed line wrapped in brackets is a header, and its inner text is
                    // trimmed and upper-cased, so "[ Chat ]" selects CHAT.
                    if (line.Trim().StartsWith("[") && line.Trim().EndsWith("]"))
                        section = line.Trim().Substring(1, line.Trim().Length - 2).Trim().ToUpper();

                    else if (line.Trim().Length > 0 && // Non-empty && something that looks like a setting
                        ("abcdefghijklmnopqrstuvwxyz_".Contains(line.Trim()[0].ToString().ToLower()) && line.Contains("=")))
                        {
                            // Only lines whose first non-blank character is a letter a-z or an
                            // underscore, and that hold an '=', get here; lines starting with ';',
                            // '#' or a digit are skipped.
                            if (!m_Settings.ContainsKey(section.ToUpper()))
                                m_Settings.Add(section.ToUpper(), new Dictionary<string, string>());

                            // The split stops at the first '=', so "Name = a=b" gives key "Name"
                            // and value "a=b".
                            parts = line.Split(new string[] { "=" }, 2, StringSplitOptions.None);
                            key = parts[0].Trim();
                            // An escaped backslash is parked as NUL so that "\\nl" is not read as
                            // a newline, and is then read as one backslash; a plain "\nl" becomes
                            // Environment.NewLine.
                            value = parts[1].Trim().Replace(@"\\", "\0").Replace(@"\nl", Environment.NewLine).Replace("\0", @"\");

                            // A key repeated within a section keeps the value from its last line.
                            if (m_Settings[section.ToUpper()].ContainsKey(key))
                                m_Settings[section.ToUpper()][key] = value;
                            else
                                m_Settings[section.ToUpper()].Add(key, value);
                        }
                }
            }
            catch (Exception ex)
            {
                // Any exception is caught here, and Retry reads the file again, merging it over
                // what had already loaded.
                if (MessageBox.Show("File.ReadAllLines() Exception:\r\n" + ex.ToString(), "Telsalia",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                    LoadSettings();
                else
                    return;
            }
        }

        /// <summary>
        /// Writes each section as a bracketed header, its key=value lines and a blank line; a
        /// section with no keys still gets its header.
        /// </summary>
        public void SaveSettings()
        {
            try
            {
                string text = "";

                // For each section in the dictionary...
                //
                foreach (KeyValuePair<string, Dictionary<string, string>> section in m_Settings)
                {
                    // Append the section name
                    text += "[" + section.Key + "]" + Environment.NewLine;

                    // For each key in the dictionary...
                    //
                    foreach (KeyValuePair<string, string> setting in section.Value)
                        text += setting.Key + "=" + setting.Value.Replace(@"\", @"\\").Replace(Environment.NewLine, @"\nl") + Environment.NewLine;

                    // End the section with an empty line
                    text += Environment.NewLine;
                }

                // The whole file is rewritten in dictionary order. Backslashes are doubled and
                // newlines are escaped as "\nl", which mirrors LoadSettings.
                File.WriteAllText(m_Path, text, Encoding.UTF8);
            }
            catch (IOException ex)
            {
                if (MessageBox.Show("File.WriteAllText() Exception:\r\n" + ex.ToString(), "Telsalia",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                    SaveSettings();
                else
                    return;
            }
        }

        public bool SetSetting(string section, string setting, Setting newValue)
        {
            return SetSetting(section, setting, newValue, true);
        }

        /// <summary>
        /// Changes memory only. Returns false only when the key exists and overwrite is false. An
        /// empty value neither replaces nor adds a key in an existing section, yet the method still
        /// returns true.
        /// </summary>
        public bool SetSetting(string section, string setting, Setting newValue, bool overwrite)
        {
            string _section = section.Trim().ToUpper();
            string _setting = setting.Trim();
            // The trimmed text of newValue.ToString("") is the value, and an empty result counts
            // as no value below.
            string _value = newValue.ToString("").Trim();

            if (m_Settings.ContainsKey(_section))
            {
                if (m_Settings[_section].ContainsKey(_setting))
                {
                    if (!overwrite)
                        return false;

                    if (_value != "")
                        m_Settings[_section][_setting] = _value;

                    return true;
                }

                if (_value != "")
                    m_Settings[_section].Add(_setting, _value);
                return true;
            }

            // A new section is created, and the key is added even when the value is empty.
            m_Settings.Add(_section, new Dictionary<string, string>());
            m_Settings[_section].Add(_setting, _value);
            return true;
        }

        /// <summary>
        /// The global is queried first with the untrimmed arguments, so every call searches the
        /// whole chain of globals; the ToString() text of its result becomes the second Setting
        /// argument.
        /// </summary>
        public Setting GetSetting(string section, string setting)
        {
            string _global;

            if (m_Global != null)
                _global = m_Global.GetSetting(section, setting).ToString();
            else
                _global = null;

            string _section = section.Trim().ToUpper();
            string _setting = setting.Trim();

            // Upper-casing makes the section match ignore case, while the key must match exactly
            // after trimming; either miss gives a Setting built from a null string plus the global
            // text.
            if (m_Settings.ContainsKey(_section))
            {
                if (m_Settings[_section].ContainsKey(_setting))
                    return new Setting(m_Settings[_section][_setting], _global);
                else
                    return new Setting(null as string, _global);
            }
            else
                return new Setting(null as string, _global);
        }

        /// <summary>
        /// Removes only the file, while the loaded settings and m_Path remain, so a later
        /// SaveSettings writes the file again.
        /// </summary>
        public void Delete()
        {
            try
            {
                File.Delete(m_Path);
            }
            catch (IOException ex)
            {
                if (MessageBox.Show("File.Delete() Exception:\r\n" + ex.ToString(), "Telsalia",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation) == DialogResult.Retry)
                    Delete();
                else
                    return;
            }
        }
    }
}
