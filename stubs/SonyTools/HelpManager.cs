// Stands in for the maker's help launcher in Sony.MediaSoftware.Tools (HelpManager): the call is recorded in
// the program's log and the help file is opened with the desktop's viewer for it.
namespace Sony.MediaSoftware.Tools
{
    using System;

    public class HelpManager
    {
        public enum HelpFileType
        {
            DEFAULT_HELP_LANGUAGE,
        }

        private static HelpManager s_instance;

        public static HelpManager GetInstance()
        {
            if (s_instance == null) s_instance = new HelpManager();
            return s_instance;
        }

        public bool ContextHelp(HelpFileType helpFileType, IntPtr hwnd, int command, int contextID, string helpFilePath)
        {
            log4net.LogManager.GetLogger(typeof(HelpManager)).InfoFormat("ContextHelp {0} command {1} context {2}: {3}", helpFileType, command, contextID, helpFilePath);
            return ShellHelper.ShellExecute(hwnd, ShellHelper.ShellVerb.Open, helpFilePath, string.Empty, string.Empty);
        }
    }
}
