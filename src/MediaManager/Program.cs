using System;
using System.Windows.Forms;

namespace MediaManager
{
    /// <summary>
    /// The start: sets up logging, loads the app state and runs the product's main form.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            return ProductMainForm.Run(args);
        }
    }
}
