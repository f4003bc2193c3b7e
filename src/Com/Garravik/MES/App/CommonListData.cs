/*
 * Looks up master data for selection lists through a RemotingProxy supplied at construction. Each
 * method builds a SQL string, adds a Hashtable of named parameters where the query has them, and
 * returns the proxy's DataTable or scalar result without changing it. Most lists return an id
 * column plus one or two display columns, and many of them keep only rows with enabled='Y'. The
 * class also has a static null-or-empty check for DataTables, and it gets a generated order number
 * from a stored procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using ApServerProvider;
using System.Collections;
using System.Windows.Forms;

namespace Com.Garravik.MES.App
{
    public class CommonListData
    {
        /// <summary>
        /// The constructor does not check this for null, so a null proxy only shows up as an
        /// exception on the first query.
        /// </summary>
        RemotingProxy _remotingProxy = null;

        public CommonListData(RemotingProxy remotingProxy)
        {
            _remotingProxy = remotingProxy;
        }

        /// <summary>
        /// 获取工厂数据(factory_id,factory_code)
        /// </summary>
        /// <returns></returns>
        public DataTable GetFactoyData()
        {
            string strSQL = @"select factory_id, factory_code from sys_factory where enabled='Y'";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 获取部门数据(dept_id,dept_name)
        /// </summary>
        /// <returns></returns>
        public DataTable GetDeptData()
        {
            string strSQL = @"select dept_id, dept_name from sys_dept where enabled='Y'";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 班次(shift_id,shift_name)
        /// </summary>
        /// <returns></returns>
        public DataTable GetShiftData()
        {
            string strSQL = @"select shift_id, shift_name from sys_shift where enabled='Y'";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 获取工段数据(stage_id,stage_name)
        /// </summary>
        /// <returns></returns>
        public DataTable GetStageData()
        {
            string strSQL = @"select stage_id, stage_name from sys_stage where enabled='Y'";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 获取工序数据(process_id, process_name)
        /// </summary>
        /// <returns></returns>
        public DataTable GetProcessData()
        {
            string strSQL = @"select process_id, process_name from dbo.sys_process where enabled='Y'";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 获取物料列表(part_id, part_no, part_spec)
        /// </summary>
        /// <returns></returns>
        public DataTable GetPartNoData()
        {
            string strSQL = @"select part_id, part_no, part_spec from dbo.sys_part where enabled='Y'";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 读取 sys_operate_type 数据,(type_id, type_name相关)
        /// </summary>
        /// <returns></returns>
        public DataTable GetOPTypeData()
        {
            // Unlike most of the lists here, this one has no enabled filter, so every operate type
            // is returned.
            string strSQL = @"select type_id, type_name from sys_operate_type";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 获取产品线数据(pdline_id,pdline_name)
        /// </summary>
        /// <returns></returns>
        public DataTable GetPDLineData(int factoryID)
        {
            // This query filters by factory only, with no enabled condition, so disabled product
            // lines are included.
            string strSQL = "select pdline_id, pdline_name from sys_pdline where factory_id=@factory_id";
            Hashtable cols = new Hashtable(1);
            // The key has to match the @factory_id placeholder in the SQL text exactly, including
            // the @ prefix.
            cols.Add("@factory_id", factoryID);
            return _remotingProxy.GetDataTable(strSQL, cols);
        }

        /// <summary>
        /// 获取工艺路线数据(route_id,route_name)
        /// </summary>
        /// <returns></returns>
        public DataTable GetRouteData(int factoryID)
        {
            string strSQL = "select route_id, route_name from sys_route where enabled='Y' and factory_id=@factory_id";
            Hashtable cols = new Hashtable(1);
            cols.Add("@factory_id", factoryID);
            return _remotingProxy.GetDataTable(strSQL, cols);
        }

        /// <summary>
        /// 获取仓库数据(warehouse_id,warehouse_name)
        /// </summary>
        /// <returns></returns>
        public DataTable GetWarehouseData()
        {
            string strSQL = @"select warehouse_id,warehouse_name from sys_warehouse where enabled='Y'";
            return _remotingProxy.GetDataTable(strSQL);
        }

        /// <summary>
        /// 获取字典数据(enum_value,enum_desc)
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        public DataTable GetSysEnumData(string enumType)
        {
            string strSQL = @"select enum_value,enum_desc from sys_enum where enum_type=@enum_type";
            Hashtable cols = new Hashtable(1);
            cols.Add("@enum_type", enumType);
            return _remotingProxy.GetDataTable(strSQL, cols);
        }


        /// <summary>
        /// 获取列表数据(key,value)
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public DataTable GetListData(string key, string value, string table)
        {
            // Column and table names can't be bound as parameters, so string.Format splices them
            // into the text. For example, ("dept_id","dept_name","sys_dept") gives select
            // dept_id,dept_name from sys_dept where enabled='Y'. The named table needs an enabled
            // column.
            string strSQL = string.Format(@"select {0},{1} from {2} where enabled='Y'", key, value, table);
            return _remotingProxy.GetDataTable(strSQL);
        }


        public string GetSysBase(string paramName)
        {
            string strSQL = @"select param_value from dbo.sys_base where param_name=@param_name";
            Hashtable cols = new Hashtable(1);
            cols.Add("@param_name", paramName);
            // A null scalar becomes string.Empty. Any other value is converted with ToString, and
            // DBNull also converts to an empty string.
            object retValue = _remotingProxy.GetScalar(strSQL, cols);
            if (retValue == null)
            {
                return string.Empty;
            }
            return retValue.ToString();
        }

        /// <summary>
        /// 对DataTable有效性进行验证，包括对象为NULL及Rows.Count为0的判断
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static bool CheckDataValid(DataTable dt)
        {
            // The method is static, so callers can use it without a proxy instance. It returns
            // true only for a table that has at least one row.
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


        /// <summary>
        /// 获取流水码
        /// </summary>
        /// <param name="orderType"></param>
        /// <param name="orderPrefix"></param>
        /// <returns></returns>
        public string GetOrderNo(string orderType, string orderPrefix)
        {
            #region --采用存储过程调用时传递的参数列表--
            // The procedure gets two string inputs and one string output, @order_no, sized at 50
            // characters.
            List<DbCommon.StoreProcedureParameter> spParaList = new List<DbCommon.StoreProcedureParameter>();
            spParaList.Add(new DbCommon.StoreProcedureParameter(System.Data.DbType.String, System.Data.ParameterDirection.Input, "@order_type", orderType));
            spParaList.Add(new DbCommon.StoreProcedureParameter(System.Data.DbType.String, System.Data.ParameterDirection.Input, "@order_prefix", orderPrefix));
            spParaList.Add(new DbCommon.StoreProcedureParameter(System.Data.DbType.String, System.Data.ParameterDirection.Output, "@order_no", 50));
            #endregion
            // The returned Hashtable is keyed by parameter name, and the output value is read from
            // it under "@order_no".
            Hashtable retHS = _remotingProxy.ExecuteSotreProcedure("dbo.sys_create_orderno", spParaList);
            // If the output parameter is missing from the result, the caller gets an empty string,
            // not an exception.
            if (retHS.ContainsKey("@order_no") == false) return string.Empty;
            return retHS["@order_no"].ToString();
        }
    }
}
