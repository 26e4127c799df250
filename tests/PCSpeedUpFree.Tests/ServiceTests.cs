using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using PCSpeedUp.Database;
using PCSpeedUp.Misc;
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

        // DB.cs through SQLiteDatabase and the service creates the schema, inserts rows and gets their IDs back.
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

    // The proxy against a service on its port that sends a reply in pieces, as a connection may deliver it.
    public class ServiceReplyTests
    {
        // A header split over two reads and then a payload over two more is put together (the later piece was read from
        // the buffer's start); a connection closed before the reply's end gives no result (its part was taken as one).
        [Fact]
        public void SplitReplyJoinedAndCutReplyRefused()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 4522);
            listener.Start();
            try
            {
                Task service = Task.Run(() =>
                {
                    using (Socket client = listener.AcceptSocket())
                    {
                        foreach (byte[] piece in new[] { new byte[] { 10, 0 }, new byte[] { 0, 0, 1, 2, 3 }, new byte[] { 4, 5, 6 }, new byte[] { 10, 0, 0, 0, 1, 2, 3 } })
                        {
                            Thread.Sleep(300);
                            client.Send(piece);
                        }
                        Thread.Sleep(300);
                    }
                });
                byte[] reply;
                Assert.True(PCSpeedUpSvcProxy.Instance.Execute("Ping", out reply));
                Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, reply);
                Assert.False(PCSpeedUpSvcProxy.Instance.Execute("Ping", out reply));
                service.Wait();
            }
            finally
            {
                PCSpeedUpSvcProxy.Instance.Disconnect();
                listener.Stop();
            }
        }
    }
}
