/*
 * Copies rows returned by DbaShort.Select into a local database through SQLHelper. Each row is
 * mapped to the same-named class in Data.Models.dll and written back as SQL built by SQLBuilder.
 * FromServer and InitData use one local connection and one transaction for a whole list of tables,
 * stop at the first table that fails, and commit only if every table succeeded. A full sync
 * replaces all local rows of a table. An incremental sync replaces only rows whose update_time is
 * at or after the time stored for that table in sys_tab_sync, and falls back to a full sync when
 * no time is stored.
 */
using System;
using System.Collections.Generic;
using AppCommon.DataBase;
using System.Reflection;
using System.Data;
using H2.DataBase.Dba;
using H2.Global;

namespace AppCommon.DataSync
{
    public class DataSync
    { 
        #region 数据同步相关

        /// <summary>
        /// 本地数据从服务器同步数据
        /// </summary>
        /// <param name="syncTabList">要同步的表</param>
        /// <returns>真成功，假失败</returns>
        public static bool FromServer(List<SyncTableInfo> syncTabList, string local_db_link, out string error)
        {
            // Each table call overwrites this, so after a failure it holds the failing table's
            // message. That message may be empty when the failure came from an uncounted insert
            // rather than a caught error.
            error = string.Empty;
            bool result = false;

            #region 添加数据到本地数据库
            //按照树形结构表的建立流程导入
            DataSync dataSync = new DataSync();
            SQLHelper helper = new SQLHelper();
            helper.SetConnString(local_db_link);
            helper.Open();
            // Every table shares this transaction, so one table's failure also undoes the tables
            // already written, including their sys_tab_sync times.
            helper.BeginTran();

            int successCount = syncTabList.Count;
            int successFulCount = 0;
            for (int i = 0; i < syncTabList.Count; i++)
            {
                bool isSucceeded = false;
                // IsSyncFully chooses between replacing the whole table and pulling only the rows
                // changed since the stored sync time.
                if (syncTabList[i].IsSyncFully)
                {
                    isSucceeded = dataSync.SyncTableFully(syncTabList[i].TableName, helper, out error);
                }
                else
                {
                    isSucceeded = dataSync.SyncSubRecord(syncTabList[i].TableName, helper, out error);
                }
                if (isSucceeded == false)
                {
                    //助手不一致则回滚
                    break;
                }
                else
                {
                    successFulCount++;
                }
            }

            // Example: with three tables where the second fails, the loop breaks with
            // successFulCount at 1, 1 ≠ 3, and everything rolls back. An empty list gives 0 == 0,
            // commits and returns true.
            if (successCount == successFulCount)
            {
                helper.Commit();
                result = true;
            }
            else
            {
                helper.Rollback();
                result = false;
            }

            helper.Close();
            #endregion
            return result;
        }
        /// <summary>
        /// 完整匹配表数据
        /// </summary>
        /// <param name="tabName">表名</param>
        /// <returns>返回是否匹配成功</returns>
        public bool SyncTableFully(string tabName, SQLHelper helper, out string error)
        {
            // Records the sync time, reads the source table, deletes all local rows, then inserts
            // one row per source row. It returns true only when every insert affected a row, so an
            // empty source table returns true and leaves the local table empty.
            error = string.Empty;
            string deleteEmployeeSQL = string.Format("Delete From {0}", tabName);
            string serverEmployeeSQL = string.Format("Select * From {0}", tabName);
            
            // The invariant culture keeps the stored text in the fixed pattern that SyncSubRecord
            // later hands to to_date with 'YYYY-MM-DD HH24:MI:SS'.
            string serverTime = GlobalInfo.GetServerTime().ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);//服务器时间

            string updateTabTimeSQL = string.Format("update sys_tab_sync set sync_time='{0}' where lower(table_name)=lower('{1}')"
                , serverTime, tabName);
            string insertTabTimeSQL = "insert into sys_tab_sync values('{0}','{1}')";
            // The name is stored lower-cased and every lookup applies lower() to both sides, so
            // table-name case never matters.
            insertTabTimeSQL = string.Format(insertTabTimeSQL, tabName.ToLower(), serverTime);
            string selectTabTime = string.Format("Select count(*) num From sys_tab_sync where lower(table_name)=lower('{0}')", tabName);
            object tabTimeResult = helper.ExecuteScalar(selectTabTime);
            // If the count query fails, neither the update nor the insert runs, and the sync goes
            // on without recording a time.
            if (tabTimeResult != null)
            {
                if (Convert.ToInt32(tabTimeResult) > 0)
                {
                    helper.ExecuteNonQuery(updateTabTimeSQL);
                }
                else
                {
                    helper.ExecuteNonQuery(insertTabTimeSQL);
                }
            }

            //Select Server Table
            DataResult dataResult = DbaShort.Select(serverEmployeeSQL);
            // The sync-time row is already written at this point, and the false result makes
            // FromServer or InitData roll it back.
            if (dataResult.ret == false)
            {
                error = dataResult.error;
                return false;
            }
            DataTable serverTable = null;
            if (dataResult.dataset.Tables.Count > 0)
            {
                serverTable = dataResult.dataset.Tables[0];
            }

            if (serverTable == null)
            {
                error = string.Format("查找服务上的\"{0}\"表没有数据", tabName);
                return false;
            }


            //Load Assembly
            string curDirFullName = AppDomain.CurrentDomain.BaseDirectory;

            Assembly asm = Assembly.LoadFile(System.IO.Path.Combine(curDirFullName, "Data.Models.dll"));
            if (asm == null)
            {
                error = "加载实体程序集Data.Models.dll失败";
                return false;
            }

            SQLBuilder builder = new SQLBuilder();
            builder.SetSQLBuildType(SQLBuildType.Oracle);

            int successCount = 0;
            int totalCount = serverTable.Rows.Count;
            // The delete runs before the inserts so the table ends with exactly the source rows.
            // Inside the transaction it is undone if a later step fails.
            helper.ExecuteNonQuery(deleteEmployeeSQL);
            for (int idx = 0; idx < totalCount; idx++)
            {
                //Creat Instance
                object obj = asm.CreateInstance("Data.Models" + "." + tabName, true);
                if (obj == null)
                {
                    error = "在实体程序集里面找不到" + "Data.Models" + "." + tabName + "的类";
                    // Breaking leaves successCount below totalCount, so the method returns false.
                    break;
                }

                ModelBase model = (ModelBase)obj;
                model.FromData(serverTable.Rows[idx]);

                string sql = builder.CreateInsert(model);
                int result = helper.ExecuteNonQuery(sql);
                // A failed insert returns 0 and is not counted, which makes the result false
                // without setting error.
                if (result > 0) successCount++;
            }

            if (totalCount == successCount)
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Needs a sys_tab_sync row for the table and otherwise hands off to SyncTableFully. Each
        /// changed row is deleted locally and then reinserted, so rows that are new locally simply
        /// have a delete that affects nothing.
        /// </summary>
        private bool SyncSubRecord(string tabName, SQLHelper helper, out string error)
        {
            error = "";

            //本地上次cfg
            string selectTabTimeSQL = string.Format("Select count(*) num From sys_tab_sync where lower(table_name)=lower('{0}')"
                , tabName);
            object tabTimeResultObj = helper.ExecuteScalar(selectTabTimeSQL);
            if (tabTimeResultObj == null)
            {
                // count(*) always yields one row, so null here means the command failed and
                // Last_error holds the cause.
                error = helper.Last_error;
                return false;
            }

            if (Convert.ToInt32(tabTimeResultObj) == 0) //没有最后配置则全部拉取
            {
                return this.SyncTableFully(tabName, helper, out error);
            }

            //本地上次cfg
            selectTabTimeSQL = string.Format("Select sync_time num From sys_tab_sync where lower(table_name)=lower('{0}')"
                , tabName);
            object lastTimeResultObj = helper.ExecuteScalar(selectTabTimeSQL);
            if (lastTimeResultObj == null)
            {
                error = helper.Last_error;
                return false;
            }
            //上次配置时间
            string lastCfgTime = lastTimeResultObj.ToString();

            //服务端cfg
            string serverTime = GlobalInfo.GetServerTime().ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

            //select sql
            string selSQL = string.Format("select * from {0} where update_time >= to_date('{1}','YYYY-MM-DD HH24:MI:SS')"
                ,tabName,lastCfgTime);

            // serverTime is read before this query and becomes the next start point, and the
            // filter uses >=. Rows stamped at or after that moment are therefore read again on the
            // next run, where delete-then-insert makes the repeat overwrite itself.
            DataResult result = DbaShort.Select(selSQL);
            if (result.ret == false)
            {
                error = result.error;
                return false;
            }

            //生成相应对象
            string curDirFullName = AppDomain.CurrentDomain.BaseDirectory;
            Assembly asm = Assembly.LoadFile(System.IO.Path.Combine(curDirFullName, "Data.Models.dll"));
            if (asm == null)
            {
                error = "加载实体程序集Data.Models.dll失败";
                return false;
            }

            SQLBuilder builder = new SQLBuilder();
            builder.SetSQLBuildType(SQLBuildType.Oracle);
            // This step relies on the result containing at least one table.
            var testTable = result.dataset.Tables[0];
            int totalCount = testTable.Rows.Count;
            int successCount = 0;
            for (int idx = 0; idx < testTable.Rows.Count; idx++)
            {
                //Creat Instance
                object obj = asm.CreateInstance("Data.Models" + "." + tabName, true);
                if (obj == null)
                {
                    error = "在实体程序集里面找不到" + "Data.Models" + "." + tabName + "的类";
                    break;
                }

                ModelBase model = (ModelBase)obj;
                model.FromData(testTable.Rows[idx]);

                // The delete is built from the same model as the insert, so it targets the local
                // copy of this row. Its row count is ignored because the row may not exist locally
                // yet.
                string deleteSql = builder.CreateDelete(model);
                string insertSql = builder.CreateInsert(model);
                helper.ExecuteNonQuery(deleteSql);
                int insertFlag = helper.ExecuteNonQuery(insertSql);
                if (insertFlag > 0) successCount++;
            }

            //更新sys_tab_sync表中的同步时间
            string updateTabTimeSQL = string.Format("update sys_tab_sync set sync_time='{0}' where lower(table_name)=lower('{1}')"
                        , serverTime, tabName);
            // The time is updated even when some rows failed. The false return then makes
            // FromServer roll back this update along with the rows.
            helper.ExecuteNonQuery(updateTabTimeSQL);

            // Zero changed rows counts as success; any failed row rolls back the whole batch in FromServer.
            if (totalCount == successCount)
            {
                return true;
            }
            return false;
        }

        #region 初始化
        /// <summary>
        /// Uses the same single-transaction, stop-at-first-failure handling as FromServer, but runs
        /// a full sync for every listed table regardless of stored sync times.
        /// </summary>
        public static bool InitData(List<string> tab_list,string local_db_link, out string error)
        {
            error = "";
            bool result = false;

            #region 添加数据到本地数据库
            //按照树形结构表的建立流程导入
            DataSync dataSync = new DataSync();
            SQLHelper helper = new SQLHelper();
            helper.SetConnString(local_db_link);
            helper.Open();
            helper.BeginTran();

            int successCount = tab_list.Count;
            int successFulCount = 0;
            for (int i = 0; i < tab_list.Count; i++)
            {
                bool isSucceeded = dataSync.SyncTableFully(tab_list[i], helper, out error);
                if (isSucceeded == false)
                {
                    //助手不一致则回滚
                    break;
                }
                else
                {
                    successFulCount++;
                }
            }

            // Commits only when no table failed; an empty list commits and returns true.
            if (successCount == successFulCount)
            {
                helper.Commit();
                result = true;
            }
            else
            {
                helper.Rollback();
                result = false;
            }

            helper.Close();
            #endregion
            return result;
        }
        #endregion
    }
}
