using AppCommon.DataBase;
using Xunit;

namespace AppCommon.Tests
{
    // The local side of DataSync is SQL Server (SQLHelper's SqlConnection), which this machine lacks:
    // these cover the failures that the code reports without it.
    public class DataSyncTests
    {
        [Fact]
        public void SQLHelperReportsAFailedCommandInLastError()
        {
            SQLHelper helper = new SQLHelper("");
            Assert.Equal(0, helper.ExecuteNonQuery("delete from t"));
            Assert.NotEqual("", helper.Last_error);
            Assert.Null(helper.ExecuteScalar("select 1"));
            Assert.Null(helper.ExecuteDataTable("select 1"));
        }

        [Fact]
        public void SyncStopsWithTheMainDatabaseError()
        {
            MainDb.Create();
            string error;
            Assert.False(new AppCommon.DataSync.DataSync().SyncTableFully("employee", new SQLHelper(), out error));
            Assert.Contains("employee", error);
        }
    }
}
