/*
 * Builds each test's SQLite database from mes.sql in the test output folder. The file is split on
 * ';' and all pieces run as one transaction through RemotingProxy. Run is also open to tests for
 * adding statements later, and it throws with the first statement as the message when the
 * transaction reports failure. Dispose deletes the database file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ApServerProvider;

namespace Com.Garravik.MES.App.Tests
{
    // A fresh SQLite database per test with the example's tables and rows (mes.sql).
    public class MesDatabase : IDisposable
    {
        public readonly string File;
        public readonly RemotingProxy Proxy;

        public MesDatabase()
        {
            File = Path.Combine(Path.GetTempPath(), "mes-" + Guid.NewGuid().ToString("N") + ".db");
            Proxy = new RemotingProxy(File);
            // Splitting on ';' assumes no statement in mes.sql contains a semicolon inside a
            // string or trigger body.
            Run(System.IO.File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mes.sql")).Split(';'));
        }

        public void Run(params string[] sql)
        {
            List<string> statements = new List<string>(sql);
            // The second list gives each statement its own empty Hashtable, so both lists have the
            // same length.
            if (!Proxy.ExecuteSqlTransaction(statements, statements.ConvertAll(s => new Hashtable())))
                throw new InvalidOperationException(sql[0]);
        }

        public void Dispose()
        {
            System.IO.File.Delete(File);
        }
    }
}
