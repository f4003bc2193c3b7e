/*
 * Process-wide session state, kept in static fields and exposed through static properties, plus
 * two helpers. Values live only in memory and start empty, null or zero until login code sets
 * them; nothing here loads or saves them.
 */
using System;
using H2.DataBase;
using H2.DataBase.Dba;

namespace AppCommon
{
    public class GlobalInfo
    {
        private static string m_TerminalName = string.Empty;
        private static string m_TerminalId = string.Empty;
        private static int m_GzoneID;
        private static string m_GzoneName;
        private static string m_ParkMarked;
        private static string m_IpStr;
        private static int n_SesID;
        private static string m_AgentID;
        private static string m_AccountID;
        /// <summary>
        /// These three fields are public and are also wrapped by properties, so writes through the
        /// field and through the property reach the same value. SesID maps to m_SesID.
        /// </summary>
        public static int m_ButtonNumber;
        public static int m_ButtonLevel;
        public static int m_SesID;
        /// <summary>
        /// The logged-in user's id; ErrorTool writes it into each error row.
        /// </summary>
        public static string employee_id = string.Empty;

        /// <summary>
        /// Reads start_info.txt on every call. Returns true only when local_login is "yes" in any
        /// letter case, and false when the file cannot be read.
        /// </summary>
        public static bool IsLocalLogin()
        {
            start_info info = start_info.Get();
            if (info != null)
            {
                if (info.local_login.ToLower() == "yes")
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the local machine clock; no server is queried.
        /// </summary>
        public static DateTime GetServerTime()
        {
            return DateTime.Now;
        }

        

        /// <summary>
        /// Defaults to empty, as TerminalID does; GzoneName, ParkMarked, IpStr, AgentID and
        /// AccountID default to null.
        /// </summary>
        public static string TerminalName
        {
            get { return GlobalInfo.m_TerminalName; }
            set { GlobalInfo.m_TerminalName = value; }
        }

        public static string TerminalID
        {
            get { return GlobalInfo.m_TerminalId; }
            set { GlobalInfo.m_TerminalId = value; }
        }

        public static int GzoneID
        {
            get { return GlobalInfo.m_GzoneID; }
            set { GlobalInfo.m_GzoneID = value; }
        }

        public static string GzoneName
        {
            get { return GlobalInfo.m_GzoneName; }
            set { GlobalInfo.m_GzoneName = value; }
        }

        public static string ParkMarked
        {
            get { return GlobalInfo.m_ParkMarked; }
            set { GlobalInfo.m_ParkMarked = value; }
        }

        public static string IpStr
        {
            get { return GlobalInfo.m_IpStr; }
            set { GlobalInfo.m_IpStr = value; }
        }

        public static string AgentID
        {
            get { return GlobalInfo.m_AgentID; }
            set { GlobalInfo.m_AgentID = value; }
        }

        public static string AccountID
        {
            get { return GlobalInfo.m_AccountID; }
            set { GlobalInfo.m_AccountID = value; }
        }

        public static int ButtonNumber
        {
            get { return GlobalInfo.m_ButtonNumber; }
            set { GlobalInfo.m_ButtonNumber = value; }
        }

        public static int ButtonLevel
        {
            get { return GlobalInfo.m_ButtonLevel; }
            set { GlobalInfo.m_ButtonLevel = value; }
        }

        public static int SesID
        {
            get { return GlobalInfo.m_SesID; }
            set { GlobalInfo.m_SesID = value; }
        }
    }
}
