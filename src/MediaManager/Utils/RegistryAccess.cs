/*
 * Each call rebuilds the key path from the three current property values, so changing them
 * redirects later reads and writes, and no key stays open between calls. Reads fall back to a
 * default and writes report success as a bool, so no registry error escapes either method.
 */
using System;
using Microsoft.Win32;

namespace MediaManager.Utils
{
    /// <summary>
    /// Reads and writes the program's values under
    /// HKEY_CURRENT_USER\Software\&lt;CompanyName&gt;\&lt;ApplicationName&gt;\&lt;VersionNum&gt;.
    /// </summary>
    [Serializable]
    public class RegistryAccess
    {
        private string m_companyName = String.Empty;
        private string m_applicationName = String.Empty;
        private string m_versionNum = String.Empty;

        public string CompanyName
        {
            get { return m_companyName; }
            set { m_companyName = value; }
        }

        public string ApplicationName
        {
            get { return m_applicationName; }
            set { m_applicationName = value; }
        }

        public string VersionNum
        {
            get { return m_versionNum; }
            set { m_versionNum = value; }
        }

        private string SubKeyPath
        {
            // For example, the parts A, B and 1.0 give Software\A\B\1.0 under HKEY_CURRENT_USER.
            get { return String.Join("\\", new string[] { "Software", m_companyName, m_applicationName, m_versionNum }); }
        }

        /// <summary>
        /// The stored value, or defaultValue when the key or value is missing or unreadable.
        /// </summary>
        public string GetStringRegistryValue(string name, string defaultValue)
        {
            try
            {
                // OpenSubKey opens read-only and returns null for a missing key; that case is
                // handled by the check below, not by the catch.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SubKeyPath))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(name);
                        if (value != null)
                            return value.ToString();
                    }
                }
            }
            catch
            {
            }
            return defaultValue;
        }

        public bool SetStringRegistryValue(string name, string value)
        {
            try
            {
                // CreateSubKey opens the key with write access, creating any missing level of the
                // path.
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SubKeyPath))
                {
                    // A null value is stored as an empty string.
                    key.SetValue(name, value ?? String.Empty);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
