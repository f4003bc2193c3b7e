/*
 * Reads and writes the key-value file start_info.txt through ConfigReader, one field per key.
 */
using System.Text;
using H2.DataBase.Dba;
using H2.Utility;
using H2.Files;

namespace AppCommon
{
    /// <summary>
    /// Fields hold the raw strings from the file; an empty field counts as not set.
    /// </summary>
    public class start_info
    {
        public string last_zt = string.Empty;
        public string cur_zt = string.Empty;
        public string is_first_start = string.Empty;
        public string local_login = string.Empty;
        public string login_userid = string.Empty;
        public string login_plat = string.Empty;

        /// <summary>
        /// Reads the file afresh on each call, and returns null when ConfigReader.FromFile reports
        /// failure.
        /// </summary>
        public static start_info Get()
        {
            return getStartInfo();             
        }

        public static void Set(start_info info)
        {
            setSartInfo(info);
        }
        
        /// <summary>
        /// Loads the existing file first so that untouched keys survive, then overwrites only the
        /// non-empty fields and writes the file back. An empty field therefore keeps the stored
        /// value and cannot clear it; setting only local_login changes just that key.
        /// </summary>
        static private void setSartInfo(start_info info)
        {
            ConfigReader conf = new ConfigReader("start_info.txt");
            conf.FromFile();
            if (info.cur_zt != string.Empty)
            {
                conf.datas.SetString("cur_zt", info.cur_zt);
            }
            if (info.last_zt != string.Empty)
            {
                conf.datas.SetString("last_zt", info.last_zt);
            }
            if (info.is_first_start != string.Empty)
            {
                conf.datas.SetString("is_first_start", info.is_first_start);
            }
            if (info.local_login != string.Empty)
            {
                conf.datas.SetString("local_login", info.local_login);
            }
            if (info.login_userid != string.Empty)
            {
                conf.datas.SetString("login_userid", info.login_userid);
            }
            if (info.login_plat != string.Empty)
            {
                conf.datas.SetString("login_plat", info.login_plat);
            }
            conf.ToFile();
        }

        static private start_info getStartInfo()
        {
            ConfigReader conf = new ConfigReader("start_info.txt");
            if (conf.FromFile())
            {
                start_info info = new start_info();
                info.last_zt = conf.datas.GetString("last_zt");
                info.cur_zt = conf.datas.GetString("cur_zt");
                info.is_first_start = conf.datas.GetString("is_first_start");
                info.local_login = conf.datas.GetString("local_login");
                info.login_userid = conf.datas.GetString("login_userid");
                info.login_plat = conf.datas.GetString("login_plat");
                return info;
            }
            return null;
        }
    }

}
