using System;
using System.Data;
using System.IO;
using AppCommon;
using AppCommon.DataBase;
using AppCommon.Dev;
using AppCommon.Tools;
using DevExpress.XtraEditors;
using H2.DataBase.Dba;

namespace AppCommonExample
{
    // One row of the employee table, as the host program's model classes hold it.
    class employee : ModelBase
    {
        public employee()
        {
            _dt = new DataTable("employee");
            _dt.Columns.Add("emp_id", typeof(int));
            _dt.Columns.Add("emp_name", typeof(string));
            _dt.Columns.Add("hire_date", typeof(DateTime));
            _dt.Columns.Add("dept", typeof(string));
            _dt.PrimaryKey = new DataColumn[] { _dt.Columns["emp_id"] };
            _dr = _dt.NewRow();
        }

        public object this[string column]
        {
            set { _dr[column] = value; }
        }
    }

    static class Program
    {
        static void Main()
        {
            // The main database the program works on: made anew with the tables the calls below read.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "main.db"));
            Run("create table employee(emp_id integer primary key, emp_name text, hire_date text, dept text)");
            Run("create table dict_type(dict_type_id text)");
            Run("create table DICT_TABLE(DICT_TYPE_ID text, DICT_KEY integer, DICT_CODE text, ORDER_NO integer, DICT_VALUE text, DICT_DESC text, STATUS integer)");
            Run("create table SYS_ERROR_LOG(LOG_TIME text, MODULE_NAME text, OPERATE_IP text, OPERATOR text, ERROR_MSG text)");
            Run("create table sys_system_cfg(para_name text, para_value text)");
            Run("insert into dict_type values('sex'), ('dept')");
            Run("insert into DICT_TABLE values('sex', 1, 'M', 1, '男', 'male', 1), ('sex', 2, 'F', 2, '女', 'female', 1), ('sex', 3, 'X', 3, '未知', 'retired', 2), ('dept', 1, 'D1', 1, '生产部', 'production', 1)");
            Run("insert into sys_system_cfg values('file_url', 'ftp://localhost/files'), ('ftp_user', 'mes'), ('ftp_pwd', 'secret')");

            Console.WriteLine("A1 SQLBuilder");
            employee emp = new employee();
            emp["emp_id"] = 7;
            emp["emp_name"] = "O'Brien";
            emp["hire_date"] = new DateTime(2024, 3, 1, 8, 30, 0);
            SQLBuilder builder = new SQLBuilder();
            string insert = builder.CreateInsert(emp);
            Console.WriteLine("  " + insert);
            Console.WriteLine("  " + builder.CreateUpdate(emp));
            Console.WriteLine("  " + builder.CreateDelete(emp));
            Run(insert);
            DataTable employees = DbaShort.Select("select * from employee").dataset.Tables[0];
            Console.WriteLine("  stored: {0} {1} {2}", employees.Rows[0]["emp_id"], employees.Rows[0]["emp_name"], employees.Rows[0]["hire_date"]);

            Console.WriteLine("A4 Dicts");
            Dicts dicts = new Dicts();
            dicts.LoadAllDict();
            Dict sex = dicts.GetDict("sex");
            Console.WriteLine("  types: {0}; sex has {1} codes, dept {2}; F = {3}; key 1 = {4}", string.Join(",", dicts.Dict_Type_Ids),
                sex.dict_table.Rows.Count, dicts.GetDict("dept").dict_table.Rows.Count, sex.GetSubDict("F").dict_value, sex.GetSubDict(1).dict_code);
            LookUpEdit sexEdit = new LookUpEdit();
            sex.FillLookUpEdit(sexEdit, "请选择");
            Console.WriteLine("  lookup: {0} rows, first \"{1}\", shows {2}", ((DataTable)sexEdit.Properties.DataSource).Rows.Count,
                ((DataTable)sexEdit.Properties.DataSource).Rows[0]["DICT_VALUE"], sexEdit.Properties.Columns[0].FieldName);

            Console.WriteLine("A5 DevHelper");
            LookUpEdit empEdit = new LookUpEdit();
            DevHelper.FillLookUpEdit(empEdit, employees, "emp_name", "emp_id", "(none)");
            DataTable shown = (DataTable)empEdit.Properties.DataSource;
            Console.WriteLine("  lookup: {0} rows, {1}={2} then {3}={4}, value type {5}, drop-down rows {6}",
                shown.Rows.Count, shown.Rows[0]["emp_id"], shown.Rows[0]["emp_name"], shown.Rows[1]["emp_id"], shown.Rows[1]["emp_name"],
                shown.Columns["emp_id"].DataType.Name, empEdit.Properties.DropDownRows);

            Console.WriteLine("A6 ErrorTool, Ftp_Info, GlobalInfo, start_info, MD5, Guid, PageValidate");
            GlobalInfo.employee_id = "E007";
            new ErrorTool(typeof(Program)).WriteError("disk 'D:' full");
            DataRow log = DbaShort.Select("select * from SYS_ERROR_LOG").dataset.Tables[0].Rows[0];
            Console.WriteLine("  error row: {0} | {1} | {2} | {3} | {4}", log["LOG_TIME"], log["MODULE_NAME"], log["OPERATE_IP"], log["OPERATOR"], log["ERROR_MSG"]);
            Ftp_Info ftp = Ftp_Info.get();
            Console.WriteLine("  ftp: {0} {1} {2}", ftp.server, ftp.user_id, ftp.pwd);
            start_info info = new start_info();
            info.cur_zt = "zt01";
            info.local_login = "YES";
            start_info.Set(info);
            Console.WriteLine("  start_info: cur_zt={0} local login={1}", start_info.Get().cur_zt, GlobalInfo.IsLocalLogin());
            Console.WriteLine("  md5(abc) = " + AppCommon.Security.MD5.GetMd5String("abc"));
            Console.WriteLine("  guid = " + AppCommon.Tools.Guid.get());
            PageValidate validate = new PageValidate();
            Console.WriteLine("  \"ab中文\" longer than 5 bytes: {0}; than 6: {1}", validate.IsLongerMaxLength("ab中文", 5), validate.IsLongerMaxLength("ab中文", 6));
        }

        static void Run(string sql)
        {
            DataResult result = DbaShort.NoneQuery(sql);
            if (!result.ret)
            {
                throw new Exception(result.error);
            }
        }
    }
}
