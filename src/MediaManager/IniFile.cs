/*
 * Reads and writes key=value lines under bracketed section headers in a text file, reading the
 * whole file on every call and rewriting all of it on every write. Section and key names are
 * trimmed and matched case-insensitively. Lines before the first header belong to no section, so
 * neither method ever matches them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MediaManager
{
    /// <summary>
    /// Reads and writes key=value entries under [section] headers of an .ini style file (such as
    /// an Internet Shortcut .url file).
    /// </summary>
    public class IniFile
    {
        private string m_path;

        public IniFile(string path)
        {
            m_path = path;
        }

        /// <summary>
        /// Sets the key in the section, adding the section or key when missing.
        /// </summary>
        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(m_path) ? new List<string>(File.ReadAllLines(m_path)) : new List<string>();
            int sectionLine = -1;
            // Defaults to the end of the file, so a key added to the last section is appended. If
            // another header follows the matched section, the key goes just before that header
            // instead.
            int insertAt = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // The first header after the matched section ends the search. A repeated
                    // section header is therefore never reached, and only its first occurrence is
                    // updated or extended.
                    if (sectionLine >= 0)
                    {
                        insertAt = i;
                        break;
                    }
                    if (line.Substring(1, line.Length - 2).Trim().Equals(section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionLine = i;
                    }
                }
                else if (sectionLine >= 0 && KeyOf(line) != null && KeyOf(line).Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    // The whole line is replaced, so the existing spacing and the key's original
                    // letter case are lost.
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(m_path, lines.ToArray());
                    return;
                }
            }
            // When the section is missing, a new header and the key are appended after all
            // existing lines.
            if (sectionLine < 0)
            {
                lines.Add("[" + section + "]");
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, key + "=" + value);
            File.WriteAllLines(m_path, lines.ToArray());
        }

        /// <summary>
        /// The key's value in the section, or empty text when the file, section or key is missing.
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            if (!File.Exists(m_path))
            {
                return string.Empty;
            }
            bool inSection = false;
            foreach (string raw in File.ReadAllLines(m_path))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    inSection = line.Substring(1, line.Length - 2).Trim().Equals(section, StringComparison.OrdinalIgnoreCase);
                }
                else if (inSection && KeyOf(line) != null && KeyOf(line).Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    // The value is the trimmed text after the first '=', so it may itself contain
                    // '='.
                    return line.Substring(line.IndexOf('=') + 1).Trim();
                }
            }
            return string.Empty;
        }

        private static string KeyOf(string line)
        {
            int eq = line.IndexOf('=');
            // If eq is 0 (the line starts with '=') or -1 (no '='), the line has no key.
            return eq > 0 ? line.Substring(0, eq).Trim() : null;
        }
    }
}
