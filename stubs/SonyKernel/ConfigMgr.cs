// Stands in for the maker's configuration store in Sony.MediaSoftware.Kernel (ConfigMgrFactory, IConfigMgr,
// ConfigAffinity, PersistentState): named repositories with an all-users and a per-user folder; objects are
// kept in memory by key and written to "<key>.config" files in the folder of their affinity.
namespace Sony.MediaSoftware.Kernel
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;

    public enum ConfigAffinity
    {
        USER,
        Roaming,
    }

    public interface IConfigMgr
    {
        void Flush();
        void PushToPermanentStorage();
        void DeleteConfigurationIncludingPermanentStorage(ConfigAffinity affinity);
    }

    public static class ConfigMgrFactory
    {
        private static readonly Dictionary<string, ConfigMgr> s_repositories = new Dictionary<string, ConfigMgr>();

        public static bool HasRepositoryBeenInitialized(string repositoryID)
        {
            lock (s_repositories) return s_repositories.ContainsKey(repositoryID);
        }

        public static void InitializeRepository(string repositoryID, string allUsersDir, string perUserDir, bool readOnly)
        {
            lock (s_repositories) s_repositories[repositoryID] = new ConfigMgr(allUsersDir, perUserDir, readOnly);
        }

        public static IConfigMgr GetInstance(string repositoryID)
        {
            lock (s_repositories)
            {
                ConfigMgr mgr;
                return s_repositories.TryGetValue(repositoryID, out mgr) ? mgr : null;
            }
        }
    }

    internal class ConfigMgr : IConfigMgr
    {
        private readonly string m_perUserDir;
        private readonly bool m_readOnly;
        // file path -> serialized object not yet pushed to disk
        private readonly Dictionary<string, byte[]> m_pending = new Dictionary<string, byte[]>();

        internal ConfigMgr(string allUsersDir, string perUserDir, bool readOnly)
        {
            m_perUserDir = perUserDir;
            m_readOnly = readOnly;
        }

        // both affinities the program uses belong to the user
        private string DirFor(ConfigAffinity affinity)
        {
            return m_perUserDir;
        }

        internal string PathFor(ConfigAffinity affinity, string key)
        {
            return Path.Combine(DirFor(affinity), key + ".config");
        }

        internal void Store(string path, object value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, value);
                lock (m_pending) m_pending[path] = ms.ToArray();
            }
        }

        internal object Fetch(string path)
        {
            byte[] data;
            lock (m_pending)
            {
                if (!m_pending.TryGetValue(path, out data))
                    data = File.ReadAllBytes(path);   // throws when nothing was ever saved
            }
            using (MemoryStream ms = new MemoryStream(data))
                return new BinaryFormatter().Deserialize(ms);
        }

        public void Flush()
        {
            PushToPermanentStorage();
        }

        public void PushToPermanentStorage()
        {
            lock (m_pending)
            {
                if (!m_readOnly)
                {
                    foreach (KeyValuePair<string, byte[]> entry in m_pending)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(entry.Key));
                        File.WriteAllBytes(entry.Key, entry.Value);
                    }
                }
                m_pending.Clear();
            }
        }

        public void DeleteConfigurationIncludingPermanentStorage(ConfigAffinity affinity)
        {
            string dir = DirFor(affinity);
            lock (m_pending)
            {
                foreach (string path in new List<string>(m_pending.Keys))
                    if (Path.GetDirectoryName(path) == dir) m_pending.Remove(path);
                if (Directory.Exists(dir))
                    foreach (string file in Directory.GetFiles(dir, "*.config"))
                        File.Delete(file);
            }
        }
    }

    /// <summary>
    /// Base of objects that the configuration store saves and loads under a key.
    /// </summary>
    [Serializable]
    public abstract class PersistentState
    {
        protected abstract string ConfigDataKey { get; }

        public virtual void Save(IConfigMgr configMgr)
        {
            ConfigMgr mgr = (ConfigMgr)configMgr;
            mgr.Store(mgr.PathFor(ConfigAffinity.Roaming, ConfigDataKey), this);
        }

        public static object Load(IConfigMgr configMgr, ConfigAffinity affinity, Type type, string key)
        {
            ConfigMgr mgr = (ConfigMgr)configMgr;
            object value = mgr.Fetch(mgr.PathFor(affinity, key));
            if (!type.IsInstanceOfType(value))
                throw new InvalidCastException(key + " does not hold a " + type.Name);
            return value;
        }
    }
}
