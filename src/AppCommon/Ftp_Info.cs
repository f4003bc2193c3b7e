/*
 * Loads file-transfer settings from sys_system_cfg with one query and copies the para_value of the
 * file_url, ftp_user and ftp_pwd rows into server, user_id and pwd. A setting with no row keeps
 * its empty-string default, and when a name appears twice the first matching row wins. get returns
 * null when the query fails or returns no table.
 */
using H2.DataBase.Dba;
using System.Data;

namespace AppCommon
{
    public class Ftp_Info
    {
        public string server = string.Empty;
        public string user_id = string.Empty;
        public string pwd = string.Empty;

        public static Ftp_Info get()
        {
            string sql = @"select * From sys_system_cfg where para_name in ('ftp_user','file_url','ftp_pwd')";
            DataResult dr = DbaShort.Select(sql);
            if (dr.ret && dr.dataset.Tables.Count > 0)
            {
                Ftp_Info tc = new Ftp_Info();
                DataTable dt = dr.dataset.Tables[0];
                DataRow[] drs = dt.Select("para_name = 'file_url'");
                if(drs.Length > 0)
                {
                    tc.server = drs[0]["para_value"].ToString();
                }
                drs = dt.Select("para_name = 'ftp_user'");
                if (drs.Length > 0)
                {                                        
                    tc.user_id = drs[0]["para_value"].ToString();                    
                }
                drs = dt.Select("para_name = 'ftp_pwd'");
                if (drs.Length > 0)
                {
                    tc.pwd = drs[0]["para_value"].ToString();                    
                }

                return tc;
            }

            return null;
        }
    }
}
