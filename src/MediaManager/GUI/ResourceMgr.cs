using System.Globalization;
using System.Resources;

namespace MediaManager.GUI
{
    /// <summary>
    /// Localized text of the program. Main holds the program's strings (GUI/Strings.resx), GUI
    /// those of the control set, which reads the same table. String marks text that is not
    /// translated (file names, formats, registry names) and gives it back as it is.
    /// </summary>
    public class ResourceMgr
    {
        public static readonly ResourceMgr Main = new ResourceMgr();
        public static readonly ResourceMgr GUI = new ResourceMgr();

        private static readonly ResourceManager m_strings =
            new ResourceManager("MediaManager.GUI.Strings", typeof(ResourceMgr).Assembly);

        private CultureInfo m_culture = CultureInfo.CurrentUICulture;

        public CultureInfo Culture
        {
            get { return m_culture; }
            set { m_culture = value ?? CultureInfo.CurrentUICulture; }
        }

        /// <summary>
        /// The text for key in this culture; a key the table lacks (names built at run time, such
        /// as enum values) is shown as it is.
        /// </summary>
        public string Localized(string key)
        {
            if (key == null)
                return string.Empty;
            string text = m_strings.GetString(key, m_culture);
            return text ?? key;
        }

        public static string String(string text)
        {
            return text;
        }
    }
}
