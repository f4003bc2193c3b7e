// Stands in for H2.Files.ConfigReader and H2.Utility.StringList of the maker's data-access library H2:
// string settings kept as "key=value" lines in a text file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using H2.Utility;

namespace H2.Files
{
    public class ConfigReader
    {
        private string m_file_name;
        public StringList datas = new StringList();

        // A relative file name is taken from the program's folder.
        public ConfigReader(string fileName)
        {
            m_file_name = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
        }

        // false when the file is missing or can't be read.
        public bool FromFile()
        {
            try
            {
                foreach (string line in File.ReadAllLines(m_file_name, Encoding.UTF8))
                {
                    int pos = line.IndexOf('=');
                    if (pos > 0)
                    {
                        datas.SetString(line.Substring(0, pos), line.Substring(pos + 1));
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ToFile()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in datas.Items)
            {
                lines.Add(kv.Key + "=" + kv.Value);
            }
            File.WriteAllLines(m_file_name, lines.ToArray(), Encoding.UTF8);
        }
    }
}

namespace H2.Utility
{
    public class StringList
    {
        private Dictionary<string, string> m_items = new Dictionary<string, string>();

        internal IEnumerable<KeyValuePair<string, string>> Items
        {
            get { return m_items; }
        }

        public void SetString(string key, string value)
        {
            m_items[key] = value;
        }

        // An empty string when the key is not there.
        public string GetString(string key)
        {
            string value;
            return m_items.TryGetValue(key, out value) ? value : string.Empty;
        }
    }
}
