/*
 * Wraps one SQL Server connection and an optional transaction for running plain-text SQL. A caller
 * sets the connection string, calls Open, optionally calls BeginTran, runs Execute calls that
 * share that connection and transaction, and ends with Commit or Rollback and then Close. The
 * Execute methods catch every exception, store its message in Last_error and return 0 or null, so
 * callers must read Last_error to tell a failure from an empty result.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace AppCommon.DataBase
{
    public class SQLHelper
    {
        private string _connString = "";
        /// <summary>
        /// ExecuteNonQuery, ExecuteScalar and ExecuteDataSet clear this at their start, so it
        /// reflects only the most recent call.
        /// </summary>
        private string _last_error = string.Empty;

        public string Last_error
        {
            get { return _last_error; }
        }

        #region Constructor

        /// <summary>
        /// 构造方法
        /// </summary>
        public SQLHelper()
        { }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="connString">连接字符串</param>
        public SQLHelper(string connString)
        {
            _connString = connString;
        }
        #endregion

        #region Connection,Transaction

        protected IDbConnection _conn;
        /// <summary>
        /// Null until BeginTran runs, so Commit and Rollback need BeginTran first.
        /// </summary>
        protected IDbTransaction _tran;

        /// <summary>
        /// 创建DbConnection实例
        /// </summary>
        /// <returns>DbConnection实例</returns>
        protected IDbConnection CreateConnection()
        {

            IDbConnection conn = new SqlConnection(_connString);
            return conn;
        }

        public void SetConnString(string connStr)
        {
            _connString = connStr;
        }

        /// <summary>
        /// 打开数据库
        /// </summary>
        public void Open()
        {
            // With the parameterless constructor, SetConnString must run before this, because the
            // default string is empty.
            _conn = CreateConnection();
            _conn.Open();
        }

        public void BeginTran()
        {
            _tran = _conn.BeginTransaction();
        }

        public void Commit()
        {
            _tran.Commit();
        }

        public void Rollback()
        {
            _tran.Rollback();
        }

        public void Close()
        {
            // The closed-state check lets Close run more than once.
            if (_conn != null && _conn.State != ConnectionState.Closed)
            {
                _conn.Close();
                _conn.Dispose();
            }
        }
        #endregion

        #region Execute

        public int ExecuteNonQuery(string SQLText)
        {
            _last_error = "";
            int ret = 0;
            try
            {
                IDbCommand cmd = _conn.CreateCommand();
                // SqlClient rejects a command on a connection with a pending transaction unless
                // the command is enlisted in it. When no transaction was begun this is null and
                // the command runs on its own.
                cmd.Transaction = _tran;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SQLText;
                // Returns the affected row count, and 0 on failure as well, so 0 alone does not
                // prove an error.
                ret = cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                _last_error = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 直接返回记录集中第一行第一列的值。
        /// </summary>
        /// <param name="SQLText">SQL语句</param>
        /// <returns>查询的结果</returns>
        public object ExecuteScalar(string SQLText)
        {
            _last_error = "";
            IDbConnection cnn = _conn;
            object result = null;

            try
            {
                IDbCommand cmd = cnn.CreateCommand();
                cmd.CommandText = SQLText;
                cmd.Transaction = _tran;
                cmd.CommandType = CommandType.Text;
                // Null comes back both when the query yields no rows and when it fails, while a
                // SQL NULL value comes back as DBNull.
                result = cmd.ExecuteScalar();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                _last_error = ex.Message;
            }
            return result;
        }


        /// <summary>
        /// 返回记录集
        /// </summary>
        /// <param name="SQLText"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string SQLText)
        {
            _last_error = "";
            DataSet ds = null;
            try
            {
                IDbCommand cmd = _conn.CreateCommand();
                cmd.CommandText = SQLText;
                cmd.Transaction = _tran;
                cmd.CommandType = CommandType.Text;
                // The cast only works because CreateConnection builds a SqlConnection.
                IDataAdapter da = new SqlDataAdapter((SqlCommand)cmd);
                ds = new DataSet();
                da.Fill(ds);
                cmd.Dispose();

                if (ds.Tables.Count > 0)
                    return ds;

                return null;
            }
            catch (Exception ex)
            {
                _last_error = ex.Message;
            }
            // On an exception this is null if the failure came before the DataSet was created,
            // otherwise the possibly partly filled instance.
            return ds;
        }

        public DataTable ExecuteDataTable(string SQLText)
        {
            DataSet ds = ExecuteDataSet(SQLText);
            // Only the first result set is returned.
            if(ds!=null && ds.Tables.Count>0)
                return ds.Tables[0];

            return null;
        }

        #endregion

    }
}
