using System.Globalization;
using System.Resources;

namespace MediaManager.GUI.Properties
{
    /// <summary>
    /// Resource table of the control set (MainForm points it at a skin's table along with the
    /// program's one). The skin colours and images it inherits are read through the program's
    /// table, MediaManager.Properties.Resources.
    /// </summary>
    public class Resources : MediaManager.Properties.Resources
    {
        private static ResourceManager resourceMan = new ResourceManager("MediaManager.Properties.Resources", typeof(Resources).Assembly);

        public static new ResourceManager ResourceManager { get { return resourceMan; } set { resourceMan = value; } }

        public static new CultureInfo Culture { get; set; }
    }
}
