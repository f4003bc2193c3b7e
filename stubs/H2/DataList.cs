// Stands in for H2.Collections.DataList of the maker's data-access library H2: a keyed list of objects.
using System.Collections.Generic;

namespace H2.Collections
{
    public class DataList
    {
        private List<string> m_names = new List<string>();
        private Dictionary<string, object> m_datas = new Dictionary<string, object>();

        public string[] name_list
        {
            get { return m_names.ToArray(); }
        }

        public void Clear()
        {
            m_names.Clear();
            m_datas.Clear();
        }

        // A key added again keeps its place and takes the new value.
        public void AddData(string key, object value)
        {
            if (!m_datas.ContainsKey(key))
            {
                m_names.Add(key);
            }
            m_datas[key] = value;
        }

        public bool Contains(string key)
        {
            return m_datas.ContainsKey(key);
        }

        public void Remove(string key)
        {
            if (m_datas.Remove(key))
            {
                m_names.Remove(key);
            }
        }

        // null when the key is not there.
        public object GetData(string key)
        {
            object value;
            m_datas.TryGetValue(key, out value);
            return value;
        }
    }
}
