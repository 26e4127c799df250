using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using WindowsStandIn;
using Xunit;

namespace PCSpeedUpFree.Tests
{
    // The startup manager on a machine with a Run value and a Startup shortcut, both under a folder
    // whose name holds an apostrophe (it was escaped twice on its way to SQL, and such entries were hidden).
    public class StartupManagerTests
    {
        // The hash of a file holding "SampleUpdater", which the web services stand-in's details describe.
        private const string Hash = "FC73627500C0B7C851BABC7DBC9E8A98";
        private const string Run = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
        private static readonly string Startup = "Users/" + Environment.UserName + "/AppData/Roaming/Microsoft/Windows/Start Menu/Programs/Startup/";
        private static readonly string RestorePoints = "Users/" + Environment.UserName + "/Documents/PCSpeedUp/RestorePoints";

        // Both entries are listed with name, status and time (as text, not the raw number); a row shows its
        // details and the pie; the shortcut is backed up.
        [Fact]
        public void ScanListsAndShowsEntries()
        {
            using (Machine machine = Seed(new Machine()))
            using (LauncherProcess app = machine.Start())
            {
                string shown = Open(app);
                Assert.Matches(@"\*\[0\] ""Bob's App.lnk"" \| ""Run"" \| ""(\?\?\?|1 s)""", shown);
                Assert.Matches(@" \[1\] ""Sample Updater"" \| ""Run"" \| ""(\?\?\?|1 s)""", shown);
                Assert.Contains("tbApplicationPath \"" + machine.RootPath("Program Files/O'Neil/Bob's App.exe") + " \"", shown);
                Assert.Contains("tbApplicationStatus \"Run\"", shown);
                Assert.Contains("tbProcessStats \"CPU: 0  Peak memory: 0  I/O: 0\"", shown);
                Assert.Contains("Runs Bob's app\"", shown);
                Assert.Contains("TextBlock \"No data\"", shown);
                Assert.Single(Directory.GetFiles(machine.RootPath(RestorePoints), "Bob's App.lnk-*.lnk"));
            }
        }

        // Pause removes the Run value, Delay backs up and deletes the shortcut, Run puts both back; the caption,
        // totals, dashboard and Startups follow.
        [Fact]
        public void ApplyChangesEntries()
        {
            using (Machine machine = Seed(new Machine()))
            using (LauncherProcess app = machine.Start())
            {
                Open(app);
                Apply(app, 1, "PauseRadioBtn");
                Assert.False(RegistryStore.TryGetValue(Run, "Sample Updater", out _, out _));
                Apply(app, 0, "DelayRadioBtn");
                Assert.False(File.Exists(machine.RootPath(Startup + "Bob's App.lnk")));
                string shown = app.Show();
                Assert.Contains("ApplyBtn \"Done\"", shown);
                Assert.Contains("\"Running: 0  Delayed: 1  Paused: 1\"", shown);
                Assert.Equal("1", machine.Query("SELECT Action FROM Startups WHERE ValueName='Sample Updater' AND UseDefaultAction=0"));
                app.WaitFor("ApplyBtn \"Apply\"", 5);
                app.Click("hbDashboard");
                shown = app.Show();
                Assert.Contains("countStartupAppDelayed \"1\"", shown);
                Assert.Contains("countStartupAppPaused \"1\"", shown);

                app.Click("hbStartupManager");
                Apply(app, 0, "RunRadioBtn");
                Apply(app, 1, "RunRadioBtn");
                Assert.Contains("\"Running: 2  Delayed: 0  Paused: 0\"", app.Show());
                Assert.True(File.Exists(machine.RootPath(Startup + "Bob's App.lnk")));
                Assert.True(RegistryStore.TryGetValue(Run, "Sample Updater", out _, out byte[] data));
                Assert.Equal("\"" + machine.RootPath("Program Files/O'Neil/SampleUpdater.exe") + "\" -min\0", Encoding.Unicode.GetString(data));
            }
        }

        // A shortcut whose backup cannot be written is kept and its change rolled back (it was deleted, with no backup).
        [Fact]
        public void FailedShortcutBackupRollsBack()
        {
            using (Machine machine = Seed(new Machine()))
            using (LauncherProcess app = machine.Start())
            {
                Open(app);
                string backup = Directory.GetFiles(machine.RootPath(RestorePoints), "Bob's App.lnk-*.lnk").Single();
                File.Delete(backup);
                Directory.CreateDirectory(backup);
                Apply(app, 0, "PauseRadioBtn");
                Assert.Contains("*[0] \"Bob's App.lnk\" | \"Run\"", app.Show());
                Assert.True(File.Exists(machine.RootPath(Startup + "Bob's App.lnk")));
                Assert.Equal("-1", machine.Query("SELECT Action FROM Startups WHERE ValueName='Bob''s App.lnk'"));
            }
        }

        // A Run the service cannot write is rolled back to the Pause applied before, still the user's choice
        // (the rollback marked it a default, so it was no longer sent).
        [Fact]
        public void FailedRestoreKeepsUsersChoice()
        {
            using (Machine machine = Seed(new Machine()))
            using (LauncherProcess app = machine.Start())
            {
                Open(app);
                Apply(app, 1, "PauseRadioBtn");
                string key = machine.RootPath("registry/HKEY_CURRENT_USER/Software/Microsoft/Windows/CurrentVersion/Run");
                Directory.Delete(key);
                File.WriteAllText(key, "");
                Apply(app, 1, "RunRadioBtn");
                string shown = app.Show();
                Assert.Contains("*[1] \"Sample Updater\" | \"Pause\"", shown);
                Assert.Contains("PauseRadioBtn [x]", shown);
                Assert.Equal("1", machine.Query("SELECT Action FROM Startups WHERE ValueName='Sample Updater' AND UseDefaultAction=0"));
            }
        }

        // Yes, No and I don't know move the highlight onto the actions the hints give (0 Run, 1 Pause, 2 Delay).
        [Fact]
        public void AnswersMoveHighlight()
        {
            using (Machine machine = Seed(new Machine()))
            {
                Download(machine);
                using (LauncherProcess app = machine.Start())
                {
                    Open(app);
                    app.Select("lvStartupApplications", 1);
                    Assert.DoesNotContain("Rectangle rectangle", app.Show());
                    app.Click("YesRadioBtn");
                    Assert.Contains("Rectangle rectangle at 0,0", app.Show());
                    app.Click("NoRadioBtn");
                    Assert.Contains("Rectangle rectangle at 0,52", app.Show());
                    app.Click("UnknowRadioBtn");
                    Assert.Contains("Rectangle rectangle at 0,26", app.Show());
                }
            }
        }

        // Other users' actions and the details are downloaded into the DB and shown on the next load.
        [Fact]
        public void DownloadShownOnNextLoad()
        {
            using (Machine machine = Seed(new Machine()))
            {
                File.WriteAllText(machine.RootPath("webservices/startup-actions.tsv"), string.Concat(Enumerable.Repeat(Hash + "\t0\n", 3)) + Hash + "\t1\n");
                Download(machine);
                Assert.Equal("3", machine.Query("SELECT Count FROM ApplicationsActions WHERE FileHash=@p0 AND Action=0", Hash));
                Assert.Equal("0", machine.Query("SELECT DefaultAction FROM Startups WHERE ValueName='Sample Updater'"));
                using (LauncherProcess app = machine.Start())
                {
                    Open(app);
                    app.Select("lvStartupApplications", 1);
                    string shown = app.Show();
                    Assert.Contains("tbApplicationQuestion \"Do you use Sample Updater every day?\"", shown);
                    Assert.Contains("tbApplicationNote \"Pausing it does not stop the program from working.\"", shown);
                    Assert.Contains("75%", shown);
                    Assert.Contains("25%", shown);
                }
            }
        }

        // The user's choices are sent to the web services at the next start.
        [Fact]
        public void ChoicesSentAtStart()
        {
            using (Machine machine = Seed(new Machine()))
            {
                using (LauncherProcess app = machine.Start())
                {
                    Open(app);
                    Apply(app, 1, "PauseRadioBtn");
                    Apply(app, 0, "DelayRadioBtn");
                    Assert.True(app.Quit());
                }
                using (LauncherProcess app = machine.Start())
                {
                    string sent = machine.RootPath("webservices/startup-actions.tsv");
                    Until(() => File.Exists(sent) && File.ReadAllLines(sent).Length == 2);
                    string[] lines = File.ReadAllLines(sent);
                    Assert.Contains(Hash + "\t1", lines);
                    Assert.Contains(lines, l => l.EndsWith("\t2") && !l.StartsWith(Hash));
                }
            }
        }

        // A Run value and a Startup shortcut (with a description) to files under Program Files/O'Neil.
        private static Machine Seed(Machine machine)
        {
            string updater = machine.RootPath("Program Files/O'Neil/SampleUpdater.exe");
            string bob = machine.RootPath("Program Files/O'Neil/Bob's App.exe");
            File.WriteAllText(updater, "SampleUpdater");
            File.WriteAllText(bob, "Bob");
            machine.SetValue(Run, "Sample Updater", "String", "\"" + updater + "\" -min");
            Link(machine.RootPath(Startup + "Bob's App.lnk"), bob, "Runs Bob's app");
            return machine;
        }

        // A shell link (MS-SHLLINK): header, LinkInfo (VolumeID, LocalBasePath, empty CommonPathSuffix), NAME_STRING.
        private static void Link(string path, string target, string description)
        {
            byte[] volume = { 0x11, 0, 0, 0, 3, 0, 0, 0, 0, 0, 0, 0, 0x10, 0, 0, 0, 0 };
            byte[] basePath = Encoding.Latin1.GetBytes(target + "\0\0");
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(0x2 | 0x4 | 0x80);
                w.Write(new byte[0x4C - 0x18]);
                int at = 0x1C + volume.Length;
                foreach (int field in new[] { at + basePath.Length, 0x1C, 1, 0x1C, at, 0, at + basePath.Length - 1 })
                    w.Write(field);
                w.Write(volume);
                w.Write(basePath);
                w.Write((short)description.Length);
                w.Write(Encoding.Unicode.GetBytes(description));
                w.Write(0);
            }
        }

        // The startup manager page once the scan has listed the entries.
        private static string Open(LauncherProcess app)
        {
            app.WaitFor("Version 1.0.0");
            app.Click("hbStartupManager");
            return app.WaitFor("\"Sample Updater\"");
        }

        private static void Apply(LauncherProcess app, int row, string action)
        {
            app.Select("lvStartupApplications", row);
            app.Click(action);
            app.Click("ApplyBtn");
        }

        // A first start, whose load downloads the actions and details; quits once Startups holds them and both
        // downloads are marked done.
        private static void Download(Machine machine)
        {
            using (LauncherProcess app = machine.Start())
            {
                Open(app);
                Until(() => machine.Query("SELECT Hints FROM Startups WHERE ValueName='Sample Updater'") == "012"
                    && machine.Query("SELECT Value FROM Settings WHERE Name='LastStartupDataCheck'") != null
                    && machine.Query("SELECT Value FROM Settings WHERE Name='LastStartupDetailsCheck'") != null);
                Assert.True(app.Quit());
            }
        }

        private static void Until(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(30); !done(); Thread.Sleep(200))
                Assert.True(DateTime.Now < end, "timed out");
        }
    }
}
