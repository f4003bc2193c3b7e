/*
 * Caches code dictionaries read from DICT_TABLE, one DataTable per DICT_TYPE_ID, in a static
 * DataList shared by all Dicts instances. LoadDict fills a single type on demand and leaves a type
 * that is already cached alone. LoadAllDict clears the cache and reloads every type listed in
 * dict_type. Dict wraps one cached table for lookup binding and row search, and SubDict carries
 * one row with its numeric columns parsed. Status filters are parsed as numbers before they are
 * placed into the SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppCommon.DataBase;
using System.Data;
using System.Globalization;
using H2.Collections;
using AppCommon.Dev;

namespace AppCommon.Tools
{
    public class Dicts
    {
        /// <summary>
        /// Static, so every Dicts instance reads, fills and clears the same cache.
        /// </summary>
        private static DataList m_dict_list = new DataList();
        public string[] Dict_Type_Ids
        {
            get { return m_dict_list.name_list; }
        }

        public void LoadAllDict()
        {
            LoadAllDict("1,2");
        }

        /// <summary>
        /// status is a comma-separated list of numbers, or "-1" for no filter. The cache is cleared
        /// first, so a failed query or an invalid status leaves it empty.
        /// </summary>
        public void LoadAllDict(string status)
        {
            m_dict_list.Clear();
            string str = "";

            str = "select dict_type_id from dict_type";
            H2.DataBase.Dba.DataResult ret = H2.DataBase.Dba.DbaShort.Select(str, null, null, null);
            if (!ret.ret)
            {
                return ;
            }
            DataTable dt_dict_type = ret.dataset.Tables[0];
            string swhere = "";
            if(status != "-1")
            {
                string status_list = ToStatusList(status);
                if (status_list == null)
                {
                    return ;
                }
                swhere =" where status in("+status_list+")";
            }
            str = "\r\nSELECT \r\nDICT_TYPE_ID, DICT_KEY, DICT_CODE, \r\n   ORDER_NO, DICT_VALUE, DICT_DESC, \r\n   STATUS\r\nFROM DICT_TABLE"+swhere;
            ret = H2.DataBase.Dba.DbaShort.Select(str, null, null, null);
            if (!ret.ret)
            {
                return ;
            }

            // Each type is first loaded through LoadDict, with status 1 and ORDER_NO ordering. The
            // loop below then adds the bulk-query rows under the same ids, so which table a lookup
            // gets depends on how DataList.AddData treats an existing key.
            foreach (DataRow dr in dt_dict_type.Rows)
            {
                LoadDict(dr[0].ToString());
            }

            DataTable dt = ret.dataset.Tables[0];
            DataTable node;
            // Columns are added without a type, so they hold strings. Lookups by the upper-case
            // names still match because DataTable column lookup ignores case.
            node = new DataTable();
            foreach (DataColumn dc in dt.Columns)
            {
                node.Columns.Add(dc.ColumnName);
            }

            foreach (DataRow dr_ty in dt_dict_type.Rows)
            {
                // Clone gives each type a fresh, empty table with the same columns.
                node = node.Clone();
                DataRow[] drr = dt.Select("dict_type_id='" + dr_ty[0].ToString() + "'");
                if (drr != null)
                {
                    foreach (DataRow dr in drr)
                    {
                        DataRow dr_node = node.NewRow();
                        dr_node["dict_type_id"] = dr["dict_type_id"].ToString();
                        dr_node["dict_key"] = dr["dict_key"].ToString();
                        dr_node["dict_code"] = dr["dict_code"].ToString();
                        dr_node["order_no"] = dr["order_no"].ToString();
                        dr_node["dict_value"] = dr["dict_value"].ToString();
                        dr_node["dict_desc"] = dr["dict_desc"].ToString();
                        dr_node["status"] = dr["status"].ToString();

                        node.Rows.Add(dr_node);
                    }
                }

                Dict dx = new Dict();
                dx.dict_type_id = dr_ty[0].ToString();
                dx.dict_table = node;
                m_dict_list.AddData(dx.dict_type_id, dx);
            }
            return ;
        }

        public void LoadDict(string dict_type_id)
        {
            LoadDict(dict_type_id,"1");
        }

        public void LoadDict(string dict_type_id,string status)
        {
            // Only a type that is not yet cached is queried, so a different status takes effect
            // only after RemoveDict or Clear.
            if (m_dict_list.Contains(dict_type_id) == false)
            {
                string str_status = "";
                string status_list = ToStatusList(status);
                if (status_list == null)
                {
                    return ;
                }
                str_status = " and STATUS in (" + status_list + ")";

                string str = "SELECT \r\nDICT_TYPE_ID, DICT_KEY, DICT_CODE, \r\n   ORDER_NO, DICT_VALUE, DICT_DESC, \r\n   STATUS\r\nFROM DICT_TABLE where DICT_TYPE_ID='" + EscapeSql(dict_type_id) + "'" + str_status + " order by ORDER_NO";
                H2.DataBase.Dba.DataResult ret = H2.DataBase.Dba.DbaShort.Select(str, null, null, null);
                if (!ret.ret)
                {
                    return ;
                }
                Dict dx = new Dict();
                dx.dict_type_id = dict_type_id;
                dx.dict_table = ret.dataset.Tables[0];
                m_dict_list.AddData(dict_type_id, dx);
            }
        }

        private static string EscapeSql(string text)
        {
            // Doubles single quotes so the id stays inside its SQL string literal; null passes
            // through unchanged.
            return text == null ? text : text.Replace("'", "''");
        }

        /// <summary>
        /// Normalizes a comma-separated list of numbers using invariant culture, or returns null if
        /// any part fails to parse. Example: " 1, 2" gives "1,2", while "1,a" gives null, and so
        /// does an empty string, because "" splits into one empty part.
        /// </summary>
        private static string ToStatusList(string status)
        {
            if (status == null)
            {
                return null;
            }
            string[] parts = status.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                decimal value;
                if (!decimal.TryParse(parts[i], NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                {
                    return null;
                }
                parts[i] = value.ToString(CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }

        public void RemoveDict(string dict_type_id)
        {
            m_dict_list.Remove(dict_type_id);
        }

        public void Clear()
        {
            m_dict_list.Clear();
        }

        public Dict GetDict(string dict_type_id)
        {
            // The as cast yields null when the stored object is not a Dict.
            return m_dict_list.GetData(dict_type_id) as Dict;
        }

        public bool Contains(string dict_type_id)
        {
            return m_dict_list.Contains(dict_type_id);
        }
    }

    public class Dict
    {
        public string dict_type_id;
        public DataTable dict_table;

        /// <summary>
        /// Binds with DICT_VALUE as the display column and DICT_CODE as the value column, and adds
        /// no placeholder row.
        /// </summary>
        public void FillLookUpEdit(DevExpress.XtraEditors.LookUpEdit lue)
        {
            FillLookUpEdit(lue,"");
        }

        public void FillLookUpEdit(DevExpress.XtraEditors.LookUpEdit lue, string default_text)
        {
            DevExpress.XtraEditors.Controls.LookUpColumnInfo lk = new DevExpress.XtraEditors.Controls.LookUpColumnInfo();
            lk.FieldName = "DICT_VALUE";

            // Each call adds one more DICT_VALUE column to the drop-down.
            lue.Properties.Columns.Add(lk);

            DevHelper.FillLookUpEdit(lue, dict_table, "DICT_VALUE", "DICT_CODE",false,false,default_text);
        }

        /// <summary>
        /// Takes the first row with this code and returns null when none matches. DICT_KEY,
        /// ORDER_NO and STATUS are read with decimal.Parse, so an empty cell throws
        /// FormatException.
        /// </summary>
        public SubDict GetSubDict(string dict_code)
        {
            DataRow[] dr = dict_table.Select("DICT_CODE='"+dict_code+"'");
            if (dr == null || dr.Length == 0)
            {
                return null;
            }
            SubDict subdict = new SubDict();
            subdict.dict_type_id = dict_type_id;
            subdict.dict_key = decimal.Parse(dr[0]["DICT_KEY"].ToString());
            subdict.dict_code = dr[0]["DICT_CODE"].ToString();
            subdict.order_no = decimal.Parse(dr[0]["ORDER_NO"].ToString());
            subdict.dict_value = dr[0]["DICT_VALUE"].ToString();
            subdict.dict_desc = dr[0]["DICT_DESC"].ToString();
            subdict.status = decimal.Parse(dr[0]["STATUS"].ToString());
            return subdict;
        }

        /// <summary>
        /// Same as the lookup by code, but matched on the numeric DICT_KEY.
        /// </summary>
        public SubDict GetSubDict(int dict_key)
        {
            DataRow[] dr = dict_table.Select("DICT_KEY=" + dict_key);
            if (dr == null || dr.Length == 0)
            {
                return null;
            }
            SubDict subdict = new SubDict();
            subdict.dict_type_id = dict_type_id;
            subdict.dict_key = decimal.Parse(dr[0]["DICT_KEY"].ToString());
            subdict.dict_code = dr[0]["DICT_CODE"].ToString();
            subdict.order_no = decimal.Parse(dr[0]["ORDER_NO"].ToString());
            subdict.dict_value = dr[0]["DICT_VALUE"].ToString();
            subdict.dict_desc = dr[0]["DICT_DESC"].ToString();
            subdict.status = decimal.Parse(dr[0]["STATUS"].ToString());
            return subdict;
        }
    }

    /// <summary>
    /// A detached copy of one dictionary row; changing it leaves the cached table untouched.
    /// </summary>
    public class SubDict
    {
        public string dict_type_id;
        public decimal dict_key;
        public string dict_code;
        public decimal order_no;
        public string dict_value;
        public string dict_desc;
        public decimal status;


    }
}
