/*
 * Writes error rows to SYS_ERROR_LOG tagged with the caller's type name, the current employee id
 * and this machine's first resolved address, all captured once in the constructor. Single quotes
 * in the message are doubled before it goes into a quoted SQL literal.
 */
using System;
using System.Net;
using H2.DataBase.Dba;
using H2.Global;
using H2;

namespace AppCommon.Tools
{
    public class ErrorTool
    {
        private Type m_className;
        private string m_operate_id;
        private string m_operate_ip;

        public ErrorTool(System.Type class_name)
        {
            m_className = class_name;

            //操作人ID和IP
            m_operate_id = GlobalInfo.employee_id;
            m_operate_ip = (Dns.GetHostAddresses(System.Net.Dns.GetHostName())[0]).ToString();
        }

        public void WriteError(string errorMsg)
        {
            CommonResult crt = new CommonResult();

            //写入db
            string sql = @"INSERT INTO SYS_ERROR_LOG (
   LOG_TIME, MODULE_NAME, OPERATE_IP, 
   OPERATOR, ERROR_MSG) 
VALUES ({0},'{1}', '{2}','{3}' ,'{4}')";
            string safeMsg = errorMsg == null ? null : errorMsg.Replace("'", "''");
            // sysdate is left unquoted so the database supplies the log time.
            sql = string.Format(sql, "sysdate", m_className.ToString(), m_operate_ip, m_operate_id, safeMsg);
            DbaShort.NoneQuery(sql);
        }
    }
}
