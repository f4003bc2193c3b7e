/*
 * Runs an external label-printing executable as a hidden child process with a label file path on
 * its command line, and provides small text-file read and write helpers. Both the executable path
 * and the label path pass through ToShortPathName, which calls the Win32 GetShortPathName, so
 * neither contains spaces on the command line. Print waits up to 100 seconds and kills the process
 * if it is still running.
 */
using System.Text;
using System.Runtime.InteropServices;//需要添加一个引用才能得到相应的访问空间
using System.Diagnostics;   //加载进程的访问空间
using System.IO;

namespace Com.Garravik.MES.App
{
    public class BarTenderPrinter
    {
         //下面用来加载一个DLL文件，得到文件的短路径        
        [DllImport("kernel32.dll ", EntryPoint = "GetShortPathName", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)]string path, [MarshalAs(UnmanagedType.LPTStr)]StringBuilder shortPath, int shortPathLength);        
        //这两个方法方法主要是来避免barTender打印空格的时候出问题       
        public static void Print(string bartendPath, string labelPath)
        {
            Process proc = new Process();
            // Because the label path is in short form, the /F= value can go on the command line
            // without quotes.
            proc.StartInfo = new ProcessStartInfo(ToShortPathName(bartendPath), " /F=" + ToShortPathName(labelPath) + " /p /x");
            proc.StartInfo.CreateNoWindow = true;
            // UseShellExecute must be false when RedirectStandardOutput is true, or Start throws.
            proc.StartInfo.UseShellExecute = false;
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            proc.StartInfo.RedirectStandardOutput = true;
            try
            {
                proc.Start();
                // The timeout is in milliseconds, so this waits at most 100 seconds and then
                // returns whether or not the process has ended.
                proc.WaitForExit(100000);
                if (!proc.HasExited)
                {
                    proc.Kill();
                    proc.Dispose();
                }
            }
            catch
            {
                // Any exception from starting or waiting is caught here, so Print never reports a
                // failure to its caller.
                proc.Kill();
                proc.Dispose();
            }
        }

        /// <summary>
        /// 将字符串写入文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="strText"></param>
        /// <param name="encoding"></param>
        /// <param name="append"></param>
        public static void WriteFile(string filePath, string strText, Encoding encoding, bool append)
        {
            // With append false an existing file is overwritten; either way WriteLine adds a line
            // terminator after strText.
            using (StreamWriter sw = new StreamWriter(filePath, append, encoding))
            {
                sw.WriteLine(strText);
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// 读出文件内容到一个字符串中
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string ReadFile(string filePath, Encoding encoding)
        {
            string str = "";
            // A missing file gives an empty string instead of an exception.
            if (File.Exists(filePath))
            {
                StreamReader sr = new StreamReader(filePath, encoding);
                str = sr.ReadToEnd();
                sr.Close();
            }
            return str;
        }

        /// <summary>
        /// 函数的作用是来返回短路径
        /// </summary>
        /// <param name="longName"></param>
        /// <returns></returns>
        public static string ToShortPathName(string longName)
        {

            // GetShortPathName reads the file system, so a short form is only produced for a path
            // that already exists.
            StringBuilder s = new StringBuilder(256);

            int iSize = s.Capacity;

            int iLen = GetShortPathName(longName, s, iSize);

            return s.ToString();

        }

      

    }

}
