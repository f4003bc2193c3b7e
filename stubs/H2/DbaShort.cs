// Stands in for H2.DataBase.Dba (DbaShort, DataResult, DatabaseType) of the maker's data-access library H2,
// which ran SQL on the program's main Oracle database. Here the main database is an SQLite file named by the
// appSettings key "H2.MainDatabase" (a relative name is taken from the program's folder); the Oracle words the callers use (sysdate, to_date) are adapted to SQLite.
using System;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace H2.DataBase.Dba
{
    public enum DatabaseType
    {
        OraOleDb,
        MsSql
    }

    public class DataResult
    {
        public bool ret;
        public string error = string.Empty;
        public DataSet dataset = new DataSet();
    }

    public static class DbaShort
    {
        static DbaShort()
        {
            SqliteFunction.RegisterFunction(typeof(ToDateFunction));
        }

        // The SQLite file stands in for the Oracle main database.
        public static DatabaseType GetMainDatabaseType()
        {
            return DatabaseType.OraOleDb;
        }

        public static DataResult Select(string sql)
        {
            return Select(sql, null, null, null);
        }

        // table_name names the result table; param_names/param_values, when given, are bound as parameters.
        public static DataResult Select(string sql, string table_name, string[] param_names, object[] param_values)
        {
            DataResult result = new DataResult();
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = CreateCommand(conn, sql, param_names, param_values))
                using (SqliteDataAdapter da = new SqliteDataAdapter(cmd))
                {
                    da.Fill(result.dataset, table_name ?? "Table");
                }
                result.ret = true;
            }
            catch (Exception ex)
            {
                result.error = ex.Message;
            }
            return result;
        }

        public static DataResult NoneQuery(string sql)
        {
            DataResult result = new DataResult();
            try
            {
                using (SqliteConnection conn = Open())
                using (SqliteCommand cmd = CreateCommand(conn, sql, null, null))
                {
                    cmd.ExecuteNonQuery();
                }
                result.ret = true;
            }
            catch (Exception ex)
            {
                result.error = ex.Message;
            }
            return result;
        }

        private static SqliteConnection Open()
        {
            string file = ConfigurationManager.AppSettings["H2.MainDatabase"];
            if (string.IsNullOrEmpty(file))
            {
                throw new ConfigurationErrorsException("The setting H2.MainDatabase (the main database file) is not set.");
            }
            SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file));
            conn.Open();
            return conn;
        }

        private static SqliteCommand CreateCommand(SqliteConnection conn, string sql, string[] param_names, object[] param_values)
        {
            SqliteCommand cmd = conn.CreateCommand();
            cmd.CommandText = ToSqlite(sql);
            if (param_names != null)
            {
                for (int i = 0; i < param_names.Length; i++)
                {
                    cmd.Parameters.AddWithValue(param_names[i], param_values[i]);
                }
            }
            return cmd;
        }

        // Oracle's sysdate, outside string literals, becomes SQLite's local time.
        private static string ToSqlite(string sql)
        {
            string[] parts = sql.Split('\'');
            for (int i = 0; i < parts.Length; i += 2)
            {
                parts[i] = Regex.Replace(parts[i], @"\bsysdate\b", "datetime('now','localtime')", RegexOptions.IgnoreCase);
            }
            return string.Join("'", parts);
        }

        // Oracle's to_date(text, format): the numbers of the text are read in the order of the format's
        // fields (YYYY, MM, DD, HH24, MI, SS) whatever the separators; the date comes back as
        // 'yyyy-MM-dd HH:mm:ss' text. A date that does not exist is an error, as on Oracle. stubs/SqlServer registers it too.
        [SqliteFunction(Name = "to_date", Arguments = 2, FuncType = FunctionType.Scalar)]
        public class ToDateFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                MatchCollection numbers = Regex.Matches(Convert.ToString(args[0]), @"\d+");
                MatchCollection fields = Regex.Matches(Convert.ToString(args[1]).ToUpper(), "YYYY|MM|DD|HH24|HH|MI|SS");
                int[] v = { 1, 1, 1, 0, 0, 0 };
                for (int i = 0; i < fields.Count && i < numbers.Count; i++)
                {
                    int pos = Array.IndexOf(new string[] { "YYYY", "MM", "DD", "HH24", "MI", "SS" }, fields[i].Value == "HH" ? "HH24" : fields[i].Value);
                    v[pos] = int.Parse(numbers[i].Value, CultureInfo.InvariantCulture);
                }
                return new DateTime(v[0], v[1], v[2], v[3], v[4], v[5]).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }
    }
}
