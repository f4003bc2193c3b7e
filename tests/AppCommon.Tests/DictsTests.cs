/*
 * Builds a small dictionary schema in the main database and checks Dicts: loading each type,
 * looking codes up by code and key, filtering by status, and caching only the dictionaries that
 * loaded.
 */
using System.Data;
using AppCommon.Tools;
using DevExpress.XtraEditors;
using Xunit;

namespace AppCommon.Tests
{
    public class DictsTests
    {
        static void CreateDicts()
        {
            // The sex rows are inserted in the order F, M, X, unlike their ORDER_NO 2, 1, 3. X has
            // status 3; every other row has status 1.
            MainDb.Create(
                "create table dict_type(dict_type_id text)",
                "create table DICT_TABLE(DICT_TYPE_ID text, DICT_KEY integer, DICT_CODE text, ORDER_NO integer, DICT_VALUE text, DICT_DESC text, STATUS integer)",
                "insert into dict_type values('sex'), ('dept')",
                "insert into DICT_TABLE values('sex', 2, 'F', 2, 'female', '', 1), ('sex', 1, 'M', 1, 'male', '', 1), ('sex', 3, 'X', 3, 'unknown', '', 3), ('dept', 1, 'D1', 1, 'production', '', 1)");
        }

        [Fact]
        public void LoadsEachTypeAndLooksCodesUp()
        {
            CreateDicts();
            Dicts dicts = new Dicts();
            dicts.LoadAllDict();

            Assert.Equal(new[] { "sex", "dept" }, dicts.Dict_Type_Ids);
            Dict sex = dicts.GetDict("sex");
            // Only 2 of the 3 sex rows load, so the status-3 row X is left out by LoadAllDict.
            Assert.Equal(2, sex.dict_table.Rows.Count);
            Assert.Equal("female", sex.GetSubDict("F").dict_value);
            // An int argument looks up DICT_KEY, so key 1 gives M, while a string argument looks
            // up DICT_CODE.
            Assert.Equal("M", sex.GetSubDict(1).dict_code);
            Assert.Null(sex.GetSubDict("Z"));
            Assert.Equal("production", dicts.GetDict("dept").GetSubDict("D1").dict_value);

            LookUpEdit lue = new LookUpEdit();
            sex.FillLookUpEdit(lue, "all");
            DataTable shown = (DataTable)lue.Properties.DataSource;
            Assert.Equal("DICT_VALUE", lue.Properties.Columns[0].FieldName);
            // The two sex rows plus "all" put first make 3.
            Assert.Equal(3, shown.Rows.Count);
            Assert.Equal("all", shown.Rows[0]["DICT_VALUE"]);
        }

        [Fact]
        public void LoadDictFiltersByStatusAndCachesOnlyWhatLoaded()
        {
            CreateDicts();
            Dicts dicts = new Dicts();
            dicts.Clear();

            // Loading with statuses 1 and 3 takes all three rows, ordered by ORDER_NO as M, F, X
            // and not in insertion order.
            dicts.LoadDict("sex", "1, 3");
            DataTable sex = dicts.GetDict("sex").dict_table;
            Assert.Equal(new object[] { "M", "F", "X" }, new[] { sex.Rows[0]["DICT_CODE"], sex.Rows[1]["DICT_CODE"], sex.Rows[2]["DICT_CODE"] });
            // A status list like "abc" makes the load fail, and dept is then not cached.
            dicts.LoadDict("dept", "abc");
            Assert.False(dicts.Contains("dept"));

            // Create with no statements leaves a database without the dictionary tables. So both
            // LoadDict and LoadAllDict fail and leave nothing.
            MainDb.Create();
            dicts.LoadDict("dept");
            Assert.False(dicts.Contains("dept"));
            dicts.LoadAllDict();
            Assert.Empty(dicts.Dict_Type_Ids);
        }
    }
}
