/*
 * Turns a ModelBase row into literal INSERT, UPDATE and DELETE text for its table. Each Create
 * method takes a detached copy of the model's row and collects column names and values;
 * GetDBValueStr renders each value as an SQL literal. The table's PrimaryKey columns drive the
 * WHERE clause. Values are inlined rather than passed as parameters, so GetDBValueStr's quoting is
 * what doubles single quotes inside strings. An empty string is returned when there is nothing to
 * write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using H2.Files;
using H2.DataBase.Dba;

namespace AppCommon.DataBase
{
    public enum SQLBuildType
    {
        Oracle
    }

    public class SQLBuilder
    {
        private SQLBuildType m_build_type = SQLBuildType.Oracle;

        /// <summary>
        /// Records the dialect the caller wants. Date literals still follow the main database type.
        /// </summary>
        public void SetSQLBuildType(SQLBuildType build_type)
        {
            m_build_type = build_type;
        }

        /// <summary>
        /// Writes every column, the primary key and DBNull values included. Example: table T with
        /// ID=5 and NAME=O'Neil gives INSERT INTO T(ID,NAME) VALUES(5,'O''Neil'). Throws
        /// InvalidCastException if obj is not a ModelBase.
        /// </summary>
        public string CreateInsert(object obj)
        {
            ModelBase mb = (ModelBase)obj;
            DataRow dr = mb.ToDataRow();
            DataTable dt = dr.Table;
            string[] fields,values;
            Getfields(dt, dr, true, true, out fields, out values);
            string fieldstr = GetFieldsStr(fields);
            string valuestr = GetValuesStr(values);
            if (fieldstr != string.Empty)
            {
                String sql = "INSERT INTO {0}({1}) VALUES({2})";
                //占位符替换
                sql = string.Format(sql, dt.TableName, fieldstr, valuestr);//占位符替换                
                return sql;
            }
            return string.Empty;
        }

        public string CreateUpdate(object obj)
        {
            // Shortcut for CreateUpdate(obj, false, "").
            return CreateUpdate(obj,false,"");
        }
        

        /// <summary>
        /// Sets only non-key columns. Unless isContainNull is true, it also skips DBNull columns,
        /// so their stored values stay as they are. An empty where is replaced by a condition built
        /// from the primary key; a non-empty one is placed after WHERE as given, so pass it without
        /// the keyword. Example: key ID=5, NAME 'a' and AGE DBNull give UPDATE T SET NAME='a' WHERE
        /// ID=5. Returns empty when no column is left to set.
        /// </summary>
        public string CreateUpdate(object obj,bool isContainNull,string where)
        {
            ModelBase mb = (ModelBase)obj;
            DataRow dr = mb.ToDataRow();
            DataTable dt = dr.Table;
            string[] fields, values;
            Getfields(dt, dr,isContainNull, false,out fields,out values);
            string updatestr = GetUpdateFormatStr(fields,values);
            string[] pkfields, pkvalues;
            GetPKField(dt, dr, out pkfields,out pkvalues);
            if (where == "")
            {
                where = GetUpateWhere(pkfields, pkvalues);
            }
            if (updatestr != string.Empty)
            {
                string sql = "UPDATE {0} SET {1} WHERE {2}";
                sql = string.Format(sql, dt.TableName, updatestr, where);//占位符替换   
                return sql;
            }
            return string.Empty;
        }

        /// <summary>
        /// Deletes by primary key only. A table with no PrimaryKey yields an empty condition and
        /// therefore an empty string, never a DELETE without a WHERE.
        /// </summary>
        public string CreateDelete(object obj)
        {
            ModelBase mb = (ModelBase)obj;
            DataRow dr = mb.ToDataRow();
            DataTable dt = dr.Table;
            string[] pkfields, pkvalues;
            GetPKField(dt, dr,out pkfields, out pkvalues);
            string where = GetUpateWhere(pkfields, pkvalues);
            if (where != string.Empty)
            {
                string sql = "DELETE FROM {0} WHERE {1}";
                sql = string.Format(sql, dt.TableName, where);//占位符替换                
                return sql;
            }
            return string.Empty;
        }

        /// <summary>
        /// Pairs fields[i] with values[i] as name=value, joined by commas. Both arrays come from
        /// the same Getfields call, so they share order.
        /// </summary>
        private string GetUpdateFormatStr(string[] fields,string[] values)
        {
            string retstr = "";
            for (int i = 0; i < fields.Length; i++)
            {
                if (retstr != string.Empty)
                {
                    retstr = retstr + "," + fields[i] + "=" + values[i];
                }
                else
                {
                    retstr = fields[i] + "=" + values[i];
                }
            }
            return retstr;
        }

        /// <summary>
        /// Joins key pairs with AND, for example A=1 AND B='x'; empty arrays give an empty string.
        /// </summary>
        private string GetUpateWhere(string[] pkFields,string[] pkValues)
        {
            string retstr = "";
            for (int i = 0; i < pkFields.Length; i++)
            {
                if (retstr != string.Empty)
                {
                    retstr = retstr + " AND " + pkFields[i] + "=" + pkValues[i];
                }
                else
                {
                    retstr = pkFields[i] + "=" + pkValues[i];
                }
            }
            return retstr;
        }

        /// <summary>
        /// Renders a value as an SQL literal by its runtime type. Null and DBNull give the keyword
        /// null. Strings are quoted with embedded quotes doubled. Byte arrays become 0x plus two
        /// uppercase hex digits per byte, so {10, 255} gives 0x0AFF. Any other type uses its
        /// ToString, unquoted.
        /// </summary>
        private string GetDBValueStr(object v)
        {
            string value = "null";
            if (v == null || v == Convert.DBNull)
            {
                value = "null";
            }
            else if (v.GetType() == typeof(System.DateTime))
            {
                // Oracle OLE DB gets to_date with an invariant-culture 24-hour format. MsSql gets
                // the DateTime's current-culture ToString in quotes. Under any other database type
                // the DateTime stays null.
                if (DbaShort.GetMainDatabaseType() == DatabaseType.OraOleDb)
                {
                    value = "to_date('{0}','YYYY-MM-DD HH24:MI:SS')";
                    value = string.Format(value, ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                }
                if (DbaShort.GetMainDatabaseType() == DatabaseType.MsSql)
                {
                    value = "'" + v.ToString() + "'";
                }
            }
            else if (v.GetType() == typeof(string))
            {
                value = "'" + v.ToString().Replace("'", "''") + "'";
            }
            else if (v.GetType() == typeof(byte[]))
            {
                System.Text.StringBuilder returnstr = new StringBuilder();
                foreach (byte i in (byte[])v)
                {
                    // A byte below 16 converts to a single hex digit, so a 0 is prefixed to keep
                    // two digits.
                    returnstr.Append(i > 15 ? Convert.ToString(i, 16) : '0' + Convert.ToString(i, 16));
                }
                value = "0x" + returnstr.ToString().ToUpper();
            }
            else
            {
                value = v.ToString();
            }
            return value;
        }

        /// <summary>
        /// Compares by reference against the PrimaryKey columns, so the column must belong to that
        /// same table. This holds because Getfields only passes columns of dr.Table.
        /// </summary>
        private bool IsPK(DataColumn dc)
        {
            bool isPk = false;
            DataTable dt = dc.Table;
            DataColumn[] pks = dt.PrimaryKey;
            for (int i = 0; i < pks.Length; i++)
            {
                if (dc == pks[i])
                {
                    isPk = true;
                }
            }
            return isPk;
        }

        /// <summary>
        /// Collects names and literals in the table's column order. Key columns are skipped unless
        /// isContainPK is true, and DBNull values are skipped unless isContainNull is true. Returns
        /// true when at least one column was collected.
        /// </summary>
        private bool Getfields(DataTable dt, DataRow dr,bool isContainNull,bool isContainPK, out string[] fields, out string[] values)
        {
            List<string> l_fields = new List<string>();
            List<string> l_values = new List<string>();
            bool isData = false;
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                if (isContainPK || (IsPK(dt.Columns[i])==false))
                {
                    string field = dt.Columns[i].ColumnName;
                    if (isContainNull)
                    {
                        l_fields.Add(field);
                        l_values.Add(GetDBValueStr(dr[field]));
                        isData = true;
                    }
                    else if(dr[field] != Convert.DBNull){
                        l_fields.Add(field);
                        l_values.Add(GetDBValueStr(dr[field]));
                        isData = true;
                    }
                    
                }
            }
            fields = l_fields.ToArray();
            values = l_values.ToArray();
            return isData;
        }
        
        /// <summary>
        /// Joins names with commas; an empty array gives the empty string that CreateInsert tests
        /// for.
        /// </summary>
        private string GetFieldsStr(string[] fields)
        {
            string retstr = "";
            for (int i = 0; i < fields.Length; i++)
            {
                if (retstr != string.Empty)
                {
                    retstr = retstr + "," + fields[i];
                }
                else
                {
                    retstr = fields[i];
                }
            }
            return retstr;
        }

        /// <summary>
        /// Same join for the literals; its order matches GetFieldsStr because both take their
        /// arrays from one Getfields call.
        /// </summary>
        private string GetValuesStr(string[] values)
        {
            string retstr = "";
            for (int i = 0; i < values.Length; i++)
            {
                if (retstr != string.Empty)
                {
                    retstr = retstr + "," + values[i];
                }
                else
                {
                    retstr = values[i];
                }
            }
            return retstr;
        }

        /// <summary>
        /// Lists key names and literals in PrimaryKey order, and returns true when the table has at
        /// least one key column.
        /// </summary>
        private bool GetPKField(DataTable dt, DataRow dr, out string[] pkFields, out string[] values)
        {
            DataColumn[] pks = dt.PrimaryKey;
            List<string> l_fields = new List<string>();
            List<string> l_values = new List<string>();
            for (int i = 0; i < pks.Length; i++)
            {
                l_fields.Add(pks[i].ColumnName);
                l_values.Add(GetDBValueStr(dr[pks[i].ColumnName]));
            }
            pkFields = l_fields.ToArray();
            values = l_values.ToArray();
            if (pkFields.Length > 0)
            {
                return true;
            }
            return false;
        }
    }
}
