using System;
using System.IO;
using H2.DataBase.Dba;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppCommon.Tests
{
    // The main database of the tests (App.config names it): made anew by each test that reads it.
    static class MainDb
    {
        public static void Create(params string[] sqls)
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "test-main.db"));
            Run(sqls);
        }

        public static void Run(params string[] sqls)
        {
            foreach (string sql in sqls)
            {
                DataResult result = DbaShort.NoneQuery(sql);
                Assert.True(result.ret, result.error);
            }
        }
    }
}
