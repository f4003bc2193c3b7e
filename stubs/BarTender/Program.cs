// Stand-in for the BarTender label program (a Windows host program driving a label printer).
// It prints nothing: it records each request, the label file from /F=<file> and the other
// switches, as one line in BarTender.log beside itself, and fails when the label file is missing.
using System;
using System.IO;

namespace BarTender
{
    class Program
    {
        static int Main(string[] args)
        {
            string label = null;
            string switches = "";
            foreach (string arg in args)
            {
                if (arg.StartsWith("/F=", StringComparison.OrdinalIgnoreCase)) label = arg.Substring(3);
                else switches += (switches.Length > 0 ? " " : "") + arg;
            }
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BarTender.log");
            bool found = label != null && File.Exists(label);
            File.AppendAllText(log, "label=" + label + " switches=" + switches + (found ? "" : " (label not found)") + Environment.NewLine);
            return found ? 0 : 1;
        }
    }
}
