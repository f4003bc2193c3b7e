/*
 * Moves per-part quantities between the four counters of g_stock_counter (wait, WIP, in transit,
 * finished) through a RemotingProxy. Each transition method resolves a part id and asks
 * UpdateStock for two UPDATE statements: minus 1 on the source counter and plus 1 on the target.
 * It then runs both through ExecuteSqlTransaction, so they commit or fail as a pair. Before
 * building its statement, UpdateStock makes sure a counter row exists for the part, inserting one
 * with audit columns from AppendSystemCols outside that transaction. The class also finds a part
 * by serial number and checks whether any serial in a workorder is still at process 0.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ApServerProvider;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Collections;

namespace Com.Garravik.MES.App
{
    public class StockUpdater
    {
        # region --stock function--

        /// <summary>
        /// Each member selects one counter column in UpdateStock.
        /// </summary>
        public enum StockStatus
        {
            Wait,
            WIP,
            Trans,
            Finish,
        }

        public string ErrorMessage { get; private set; } 

        RemotingProxy _remotingProxy = null;

        public StockUpdater(RemotingProxy remotingProxy)
        {
            _remotingProxy = remotingProxy;
            // The flag is set on the proxy instance passed in, so it stays set for every other
            // holder of that same instance.
            _remotingProxy.NeedAppendSystemCols = true;
        }

        //验证数据有效性，DataTable为NULL或RowCount==0时返回FALSE
        private bool CheckDataTableInvalid(DataTable dt)
        {
            // Returns true when the table has at least one row, and false when it is null or
            // empty.
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        //获取服务器时间
        public DateTime GetServerTime()
        {
            string sql = "select getdate()";
            // The time comes from the database server, so timestamps agree across clients; the
            // local clock is used only when the cell is null.
            object result = _remotingProxy.GetDataTable(sql).Rows[0][0];
            if (result == null)
            {
                return DateTime.Now;
            }
            return Convert.ToDateTime(result.ToString());
        }

        //添加系统字段
        public void AppendSystemCols(Hashtable Cols, bool isAddNew)
        {
            // Audit columns are added only when their keys are missing, so values the caller
            // supplies are kept. A new row gets create_userid 0, the create date and time, and a
            // new guid; an update gets the update_* trio instead. Dates use yyyy-MM-dd and times
            // use HH:mm:ss.
            if (Cols == null)
            {
                return;
            }

            // This costs one server round trip on every call, even when all the keys are already
            // present.
            DateTime nowTime = GetServerTime();
            if (!isAddNew)
            {
                if (!Cols.ContainsKey("update_userid")) Cols.Add("update_userid", 0);
                if (!Cols.ContainsKey("update_ymd")) Cols.Add("update_ymd", nowTime.ToString("yyyy-MM-dd"));
                if (!Cols.ContainsKey("update_hms")) Cols.Add("update_hms", nowTime.ToString("HH:mm:ss"));
            }
            else
            {
                if (!Cols.ContainsKey("create_userid")) Cols.Add("create_userid", 0);
                if (!Cols.ContainsKey("create_ymd")) Cols.Add("create_ymd", nowTime.ToString("yyyy-MM-dd"));
                if (!Cols.ContainsKey("create_hms")) Cols.Add("create_hms", nowTime.ToString("HH:mm:ss"));
                if (!Cols.ContainsKey("guid")) Cols.Add("guid", System.Guid.NewGuid().ToString());
            }

        }


        //通过物料编码获取物料ID
        private int GetPartID(string partNo)
        {
            if (string.IsNullOrEmpty(partNo))
            {
                // 0 means "not found" to every caller in this class; an unknown part number also
                // yields 0.
                return 0;
            }
            string sql = "select part_id from sys_part where part_no=@part_no";
            Hashtable cols = new Hashtable(1);
            cols.Add("@part_no", partNo);

            DataTable dt = _remotingProxy.GetDataTable(sql, cols);
            if (CheckDataTableInvalid(dt) == false)
            {
                return 0;
            }

            // If several rows match, the first row's part_id is used.
            return Convert.ToInt32(dt.Rows[0][0].ToString());
        }

        //根据物料ID确认库存信息是否存在
        private bool ExistPartStockCounter(int partID)
        {
            // The query selects a constant from at most one row, so the check depends only on
            // whether any row exists.
            string sql = "select top 1 1 from g_stock_counter where part_id=@part_id";
            Hashtable cols = new Hashtable(1);
            cols.Add("@part_id", partID);

            DataTable dt = _remotingProxy.GetDataTable(sql, cols);
            if (dt == null)
            {
                return false;
            }
            if (dt.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        //根据partID插入g_stock_counter一行数据
        private bool InsertStockByPartID(int partID)
        {
            // Only part_id and the create audit columns are written, so the counter columns are
            // left to the table's defaults.
            Hashtable cols = new Hashtable(1);
            cols.Add("part_id", partID);
            AppendSystemCols(cols, true);
            return _remotingProxy.Insert("g_stock_counter", cols);
        }
   

        /// <summary>
        /// 成品入库
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public bool TransToFinish(string partNo)
        {
            int partID = GetPartID(partNo);

            // An unresolved part number returns false before any SQL runs.
            if (partID == 0)
            {
                return false;
            }

            List<string> fields = new List<string>();
            List<Hashtable> cols = new List<Hashtable>();
            // A single empty Hashtable serves as the parameter set for both statements, because
            // UpdateStock puts its values inline. The two lists pair up by position.
            Hashtable c = new Hashtable();

            //减在途
            fields.Add(UpdateStock(partID, StockStatus.Trans, -1));
            cols.Add(c);

            //完工入库
            fields.Add(UpdateStock(partID, StockStatus.Finish, 1));
            cols.Add(c);

            // The transit decrement and the finished increment commit or fail together.
            return _remotingProxy.ExecuteSqlTransaction(fields, cols);
        }


        //根据物料编码SN获取物料ID
        public int GetPartIDBySN(string sn)
        {
            // Follows the serial through its workorder detail and workorder to the part, and
            // returns 0 when the serial matches nothing.
            StringBuilder sql = new StringBuilder(1024);
            sql.Append("select d.part_id  ");
            sql.Append("from g_sn_status a, g_workorder_detail b, g_workorder c, sys_part d ");
            sql.Append("where a.wo_detail_id=b.ruid and b.workorder_id=c.ruid and c.part_id=d.part_id ");
            sql.Append("and a.serial_number=@sn ");

            Hashtable cols = new Hashtable(1);
            cols.Add("@sn", sn);

            DataTable dt = _remotingProxy.GetDataTable(sql.ToString(), cols);            
            
            if (!this.CheckDataTableInvalid(dt))
            {
                return 0;
            }

            return Convert.ToInt32(dt.Rows[0][0].ToString());
        }      

        /// <summary>
        /// 物料WIP->在途
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public bool WipToTrans(string partNo)
        {
            List<string> sqlList = new List<string>();
            List<Hashtable> colsList = new List<Hashtable>();

            // The call order is: resolve the part, then build the two statements. UpdateStock may
            // insert a counter row while it builds them.
            int partID = GetPartID(partNo);
            if (partID == 0)
            {
                return false;
            }
            Hashtable cols1 = new Hashtable();

            //WIP-1
            sqlList.Add(UpdateStock(partID, StockStatus.WIP, -1));
            colsList.Add(cols1);

            //在途+1
            sqlList.Add(UpdateStock(partID, StockStatus.Trans, 1));
            colsList.Add(cols1);

            // The WIP decrement and the transit increment commit or fail together.
            return _remotingProxy.ExecuteSqlTransaction(sqlList, colsList);
        }


        /// <summary>
        /// 上线
        /// </summary>
        /// <param name="partID"></param>
        /// <returns></returns>
        public bool WaitToWip(int partID)
        {
            List<string> sqlList = new List<string>();
            List<Hashtable> colsList = new List<Hashtable>();

            // This method takes a part id directly instead of a part number; 0 is rejected in the
            // same way.
            if (partID == 0)
            {
                return false;
            }
            Hashtable cols1 = new Hashtable();

            //待制-1
            sqlList.Add(UpdateStock(partID, StockStatus.Wait, -1));
            colsList.Add(cols1);

            //WIP+1
            sqlList.Add(UpdateStock(partID, StockStatus.WIP, 1));
            colsList.Add(cols1);

            // The wait decrement and the WIP increment commit or fail together.
            return _remotingProxy.ExecuteSqlTransaction(sqlList, colsList);
        }

        /// <summary>
        /// 根据物料ID,状态生成更新库存的SQL
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="status"></param>
        /// <param name="qty"></param>
        public string UpdateStock(int partID, StockStatus status, int qty)
        {
            if (partID == 0)
            {
                return string.Empty;
            }

            // The counter row is inserted immediately, outside the caller's transaction, so it
            // stays even if that transaction later fails.
            if (ExistPartStockCounter(partID) == false)
            {
                InsertStockByPartID(partID);
            }

            string field = string.Empty;
            if (status == StockStatus.Wait)
            {
                field = "wait_qty"; //待制品数量
            }
            else if (status == StockStatus.WIP)
            {
                field = "wip_qty"; //在制品数量
            }
            else if (status == StockStatus.Trans)
            {
                field = "trans_qty"; //在途数量
            }
            else if (status == StockStatus.Finish)
            {
                field = "finish_qty"; //成品数量
            }
            else
            {
                // Reached only for a value outside the four named members, for example an int cast
                // to StockStatus.
                return string.Empty;
            }
            // For example, partID 12, Finish and qty 1 give "update g_stock_counter set
            // finish_qty=finish_qty+1 where part_id=12". A qty of -1 produces "+-1", which SQL
            // evaluates as a subtraction.
            string sql = "update g_stock_counter set " + field + "=" + field + "+" + qty + " where part_id=" + partID;
            return sql;
        }

        /// <summary>
        /// 是否样车工单已全部上线
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        public bool IsAllPartInLine(string sn)
        {
            StringBuilder sql = new StringBuilder(1024);
            // Counts the serials in the same workorder as sn whose process_id is still 0. If sn
            // matches no serial, the subquery yields NULL, the count is 0 and the method returns
            // true.
            sql.Append("select count(1) from g_workorder_detail a, g_sn_status b  ");
            sql.Append("where a.ruid=b.wo_detail_id and b.process_id = 0  ");
            sql.Append("	and a.workorder_id =( ");
            sql.Append("	select workorder_id from g_sn_status a, g_workorder_detail b ");
            sql.Append("	where a.wo_detail_id=b.ruid and a.serial_number=@sn) ");

            Hashtable cols = new Hashtable(1);
            cols.Add("@sn", sn);

            DataTable dt = _remotingProxy.GetDataTable(sql.ToString(), cols);
            if (!this.CheckDataTableInvalid(dt))
            {
                return false;
            }
            // count(1) always returns one row, so the check above only fails on a null table; the
            // method returns true when nothing is left at process 0.
            return Convert.ToInt32(dt.Rows[0][0].ToString()) == 0;
        }
        # endregion
    }
}
