using System.Collections.Generic;
using PCSpeedUp.Database;
using Xunit;

namespace PCSpeedUpFree.Tests
{
    [Collection("app")]
    public class ServiceTests
    {
        private readonly Machine machine;

        public ServiceTests(AppMachine app)
        {
            machine = app.Machine;
        }

        // Issue 3: DB.cs through SQLiteDatabase and the service creates the schema, inserts rows and gets their IDs back.
        [Fact]
        public void DbCreatesSchemaAndGetsIds()
        {
            ApplicationDetails ad = new ApplicationDetails { FileHash = "AB12", FileLength = 10, FilePath = @"C:\a\tool.exe", CompanyName = "Co" };
            long id = DB.GetApplicationID(ad);
            Assert.True(id > 0);
            ad.FilePath = @"C:\b\o'brien.exe";   // the same file at a new path; its quote is stored as given
            Assert.Equal(id, DB.GetApplicationID(ad));
            List<string> rows = new List<string>();
            DB.ExecuteReader("SELECT ID, FilePath, ProductName FROM Applications WHERE FileHash='AB12'", row => rows.Add(row["ID"] + " " + row["FilePath"] + " " + (row["ProductName"] ?? "null")));
            Assert.Equal(new[] { id + @" C:\b\o'brien.exe null" }, rows);
            // The static ctor's check: the table count comes back as text, so a second start does not re-create the schema.
            Assert.Equal("26", DB.ExecuteScalar("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%'"));
        }

        // A reply larger than the proxy's 512K receive buffer comes in many reads and is put back together.
        [Fact]
        public void LargeReplyIsReassembled()
        {
            List<string> values = new List<string>();
            DB.ExecuteReader("WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 3000) SELECT printf('%0200d', i) AS v FROM n", row => values.Add(row["v"]));
            Assert.Equal(3000, values.Count);
            Assert.Equal(3000.ToString().PadLeft(200, '0'), values[2999]);
        }

        // A failed statement's error reply is decoded and logged; DB answers null and the connection goes on working.
        [Fact]
        public void FailedStatementIsLoggedAndServiceGoesOn()
        {
            Assert.Null(DB.ExecuteScalar("SELECT x FROM NoSuchTable", false));
            Assert.Contains("RetVal=-1: SQLite Error 1: 'no such table: NoSuchTable'", machine.AppLog);
            Assert.Equal("2", DB.ExecuteScalar("SELECT 1 + 1"));
        }
    }
}
