// Stand-in for ApServerProvider.RemotingProxy, the client of the application server (SQL Server
// behind it), which can't be had here. It runs the given SQL on a local SQLite database: the file
// given to the constructor, or named by the appSettings key "ApServerDatabase". @-parameters are
// bound as parameters. The SQL Server dialect the callers write (dbo., getdate(), select top N) is
// adapted as the server would have read it, and the server's stored procedure
// dbo.sys_create_orderno is carried out here over a counter table in the same database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ApServerProvider
{
    public class RemotingProxy
    {
        static readonly Regex Dbo = new Regex(@"\bdbo\.", RegexOptions.IgnoreCase);
        static readonly Regex GetDate = new Regex(@"\bgetdate\(\)", RegexOptions.IgnoreCase);
        static readonly Regex Top = new Regex(@"^\s*select\s+top\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        readonly string _connectionString;

        /// <summary>
        /// Set by callers that add the audit columns (create_ymd, update_ymd, ...) themselves.
        /// </summary>
        public bool NeedAppendSystemCols { get; set; }

        public RemotingProxy()
            : this(ConfigurationManager.AppSettings["ApServerDatabase"])
        {
        }

        public RemotingProxy(string databaseFile)
        {
            _connectionString = "Data Source=" + databaseFile + ";Version=3";
        }

        static string ToSqlite(string sql)
        {
            sql = Dbo.Replace(sql, "");
            sql = GetDate.Replace(sql, "datetime('now','localtime')");
            Match top = Top.Match(sql);
            if (top.Success)
            {
                sql = "select " + top.Groups[2].Value + " limit " + top.Groups[1].Value;
            }
            return sql;
        }

        SqliteConnection Open()
        {
            SqliteConnection conn = new SqliteConnection(_connectionString);
            conn.Open();
            return conn;
        }

        static SqliteCommand Command(SqliteConnection conn, string sql, Hashtable @params)
        {
            SqliteCommand cmd = new SqliteCommand(ToSqlite(sql), conn);
            if (@params != null)
            {
                foreach (DictionaryEntry p in @params)
                {
                    cmd.Parameters.AddWithValue(p.Key.ToString(), p.Value);
                }
            }
            return cmd;
        }

        public DataTable GetDataTable(string sql)
        {
            return GetDataTable(sql, null);
        }

        /// <summary>Null when the query fails.</summary>
        public DataTable GetDataTable(string sql, Hashtable @params)
        {
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteDataAdapter adapter = new SqliteDataAdapter(Command(conn, sql, @params)))
                {
                    DataTable dt = new DataTable();
                    adapter.Fill(dt);
                    return dt;
                }
            }
            catch (DbException)
            {
                return null;
            }
        }

        /// <summary>Null when there is no row or the query fails.</summary>
        public object GetScalar(string sql, Hashtable @params)
        {
            try
            {
                using (SqliteConnection conn = Open())
                {
                    return Command(conn, sql, @params).ExecuteScalar();
                }
            }
            catch (DbException)
            {
                return null;
            }
        }

        /// <summary>Inserts one row; cols maps column names to values.</summary>
        public bool Insert(string table, Hashtable cols)
        {
            List<string> names = new List<string>();
            Hashtable @params = new Hashtable();
            foreach (DictionaryEntry col in cols)
            {
                names.Add(col.Key.ToString());
                @params.Add("@" + col.Key, col.Value);
            }
            string sql = "insert into " + table + " (" + string.Join(",", names) + ") values (@" + string.Join(",@", names) + ")";
            try
            {
                using (SqliteConnection conn = Open())
                {
                    return Command(conn, sql, @params).ExecuteNonQuery() == 1;
                }
            }
            catch (DbException)
            {
                return false;
            }
        }

        /// <summary>Runs the statements, each with its parameters, in one transaction: all or none.</summary>
        public bool ExecuteSqlTransaction(List<string> sqlList, List<Hashtable> paramsList)
        {
            using (SqliteConnection conn = Open())
            using (SqliteTransaction tran = conn.BeginTransaction())
            {
                try
                {
                    for (int i = 0; i < sqlList.Count; i++)
                    {
                        SqliteCommand cmd = Command(conn, sqlList[i], paramsList[i]);
                        cmd.Transaction = tran;
                        cmd.ExecuteNonQuery();
                    }
                    tran.Commit();
                    return true;
                }
                catch (DbException)
                {
                    tran.Rollback();
                    return false;
                }
            }
        }

        /// <summary>
        /// Calls a stored procedure of the server and returns its output parameters by name. The
        /// table is empty when the call fails or the server has no such procedure.
        /// </summary>
        public Hashtable ExecuteSotreProcedure(string procedureName, List<DbCommon.StoreProcedureParameter> parameters)
        {
            Hashtable ret = new Hashtable();
            try
            {
                if (ToSqlite(procedureName) == "sys_create_orderno")
                {
                    CreateOrderNo(parameters, ret);
                }
            }
            catch (DbException)
            {
                ret.Clear();
            }
            return ret;
        }

        // sys_create_orderno(@order_type, @order_prefix, @order_no OUTPUT): the next number of the
        // order type's counter kept in sys_orderno_counter, behind the prefix: "WO" + 12 -> "WO000012".
        void CreateOrderNo(List<DbCommon.StoreProcedureParameter> parameters, Hashtable ret)
        {
            Hashtable @params = new Hashtable();
            DbCommon.StoreProcedureParameter output = null;
            foreach (DbCommon.StoreProcedureParameter p in parameters)
            {
                if (p.Direction == ParameterDirection.Input) @params.Add(p.Name, p.Value);
                else output = p;
            }
            using (SqliteConnection conn = Open())
            using (SqliteTransaction tran = conn.BeginTransaction())
            {
                string[] steps =
                {
                    "create table if not exists sys_orderno_counter (order_type text not null, order_prefix text not null, last_no integer not null, primary key (order_type, order_prefix))",
                    "insert into sys_orderno_counter (order_type, order_prefix, last_no) select @order_type, @order_prefix, 0 where not exists (select 1 from sys_orderno_counter where order_type=@order_type and order_prefix=@order_prefix)",
                    "update sys_orderno_counter set last_no = last_no + 1 where order_type=@order_type and order_prefix=@order_prefix",
                };
                foreach (string step in steps)
                {
                    SqliteCommand cmd = Command(conn, step, @params);
                    cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                }
                SqliteCommand read = Command(conn, "select last_no from sys_orderno_counter where order_type=@order_type and order_prefix=@order_prefix", @params);
                read.Transaction = tran;
                string orderNo = @params["@order_prefix"] + Convert.ToInt64(read.ExecuteScalar()).ToString("D6");
                tran.Commit();
                if (output != null)
                {
                    int size = Convert.ToInt32(output.Value);
                    ret[output.Name] = orderNo.Length > size ? orderNo.Substring(0, size) : orderNo;
                }
            }
        }
    }
}
