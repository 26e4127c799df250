using System;
using System.IO;
using System.Threading;
using PCSpeedUp.Database;
using PCSpeedUp.Misc;
using PCSpeedUpFree.LogStartupApplicationsServices;
using Xunit;

namespace PCSpeedUpFree.Tests
{
    [Collection("app")]
    public class WebServicesTests
    {
        // The hash the web services stand-in's StartupAppsDetails.tsv describes.
        private const string Hash = "FC73627500C0B7C851BABC7DBC9E8A98";
        private readonly Machine machine;

        public WebServicesTests(AppMachine app)
        {
            machine = app.Machine;
        }

        // Issue 5: the sent startup actions are kept by the web services, and the app's Utils bring the answers into
        // ApplicationsActions and Startups through DB.cs.
        [Fact]
        public void StartupAnswersReachTheDatabase()
        {
            // A startup entry of a scan whose executable has that hash, as the startup scan stores it.
            ApplicationDetails ad = new ApplicationDetails { FileHash = Hash, FileLength = 13, FilePath = @"C:\Sample\updater.exe" };
            ad.ID = DB.GetApplicationID(ad);
            LocationDetails ld = new LocationDetails { Path = @"hkcu\software\microsoft\windows\currentversion\run", Type = LocationType.Registry };
            ld.ID = DB.GetLocationID(ld);
            StartupDetails sd = new StartupDetails { ValueName = "Updater", ValueData = @"C:\Sample\updater.exe", ValueType = "String" };
            sd.ID = DB.GetStartupID(sd);
            DB.SaveScanStartupApplication(DB.ScanStarted(), new StartupApplication { ApplicationDetails = ad, LocationDetails = ld, StartupDetails = sd });

            // Other users' choices, sent as StartupManagerControl.SendActions sends them.
            new logStartupAppsServicesSoapClient().logStartupAppsServicesActionsAsync(new[]
            {
                new StartupAppAction { fileHash = Hash, action = 1 }, new StartupAppAction { fileHash = Hash, action = 1 }, new StartupAppAction { fileHash = Hash, action = 2 }
            });
            string kept = Path.Combine(machine.Root, "webservices/startup-actions.tsv");
            Until(() => File.Exists(kept) && File.ReadAllLines(kept).Length == 3);

            string[] hashes = DB.GetStartupAppsHashes();
            Assert.Equal(new[] { Hash }, hashes);
            Assert.True(Utils.GetStartupAppsInfos(hashes));
            Assert.True(Utils.GetStartupAppsDetails(hashes));
            Until(() => DB.GetSettingValue("LastStartupDataCheck") != null && DB.GetSettingValue("LastStartupDetailsCheck") != null);

            Assert.Equal(new double[] { 0, 2, 1 }, DB.GetStartupAppsActions(sd.ID));
            Assert.Equal("1", machine.Query("SELECT DefaultAction FROM Startups WHERE ID=" + sd.ID));
            Assert.Equal("Do you use Sample Updater every day?", machine.Query("SELECT Question FROM Startups WHERE ID=" + sd.ID));
            Assert.Equal("012", machine.Query("SELECT Hints FROM Startups WHERE ID=" + sd.ID));
        }

        private static void Until(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(30); !done(); Thread.Sleep(100))
                Assert.True(DateTime.Now < end, "timed out");
        }
    }
}
