using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using Xunit;

namespace PCSpeedUpFree.Tests
{
    // The start, upgrade, dashboard, history, settings, window, error and usage-event jobs through the launcher.
    public class AppJobTests
    {
        // The end of the version text, which MainPage_Loaded sets (in any language).
        private const string Loaded = " 1.0.0\"";

        // The start is logged; a second start while one runs closes at once; with the service stopped the app says
        // so and closes.
        [Fact]
        public void SecondStartAndNoServiceClose()
        {
            using (Machine machine = new Machine())
            using (LauncherProcess first = machine.Start())
            {
                first.WaitFor(Loaded);
                Assert.Contains("applicationStart", machine.AppLog);
                using (machine.Start())
                    Assert.True(Until(() => Regex.IsMatch(machine.AppLog, @"already running\.\.\. Closing current instance</I>\s*<I>[^<]*---x---")));
                Assert.Contains("MainPage", first.Show());
                first.Quit();
                machine.StopService();
                using (LauncherProcess third = machine.Start())
                    Assert.True(Until(() => third.Output.Contains("[MessageBox] ERROR: Could not connect to the PCSUService.exe service")
                        && Regex.IsMatch(machine.AppLog, @"Could not connect to the PCSUService\.exe service\.\s*</W>\s*<I>[^<]*---x---")));
            }
        }

        // A stored Version other than the app's gets the upgrade steps (the index back, MeasureBoottime True) and the new Version;
        // the id and first run stored on the first start stay though the config has no UniqueID (a new id reset both).
        [Fact]
        public void UpgradeStepsOnVersionChange()
        {
            using (Machine machine = Started(app => { }))
            {
                const string Ids = "SELECT group_concat(Value) FROM Settings WHERE Name IN ('UniqueID', 'FirstRun')";
                string ids = machine.Query(Ids);
                Exec(machine, "DROP INDEX IDX_STARTUPS_UQ1; UPDATE Settings SET Value=@p0 WHERE Name='Version'; UPDATE Settings SET Value='False' WHERE Name='MeasureBoottime';", "0.9.0.0");
                Run(machine, app => { });
                Assert.Equal(ids, machine.Query(Ids));
                Assert.Equal("1.0.0.0", machine.Query("SELECT Value FROM Settings WHERE Name='Version'"));
                Assert.Equal("True", machine.Query("SELECT Value FROM Settings WHERE Name='MeasureBoottime'"));
                Assert.NotNull(machine.Query("SELECT name FROM sqlite_master WHERE name='IDX_STARTUPS_UQ1'"));
                Assert.Contains("oldVersion: 0.9.0.0", machine.AppLog);
            }
        }

        // The gauges show this machine's CPU and RAM, the last boot's time and the toolbar counters.
        [Fact]
        public void DashboardShowsMachineValues()
        {
            using (Machine machine = Started(app => { }))
            {
                AddBoot(machine, DateTime.Now.AddHours(-1), 42.4);
                Exec(machine, "INSERT OR REPLACE INTO Settings(Name, Value) VALUES('ToolbarsBlocked', @p0), ('ToolbarsRemoved', @p1), ('ToolbarBlocker', 'Start');", "3", "2");
                Run(machine, app =>
                {
                    string shown = app.WaitFor("countErrorSystemStartup \"42s\"");
                    Assert.Contains("countToolbarsBlocked \"3\"", shown);
                    Assert.Contains("countToolbarRemoved \"2\"", shown);
                    Assert.DoesNotContain("stcStartupStatus", shown);
                    Assert.InRange(Gauge(shown, "txtCPUPercent"), 0, 100);
                    string[] mem = File.ReadAllLines("/proc/meminfo");
                    double total = Kb(mem, "MemTotal:"), used = total - Kb(mem, "MemAvailable:");
                    Assert.InRange(Gauge(shown, "txtRAMPercent"), used * 100 / total - 3, used * 100 / total + 3);
                });
            }
        }

        // With no boots the history says so; with boots, as the service records them, the chart takes them and 1W
        // moves the range to the last week (plus 48 h) through the animation.
        [Fact]
        public void HistoryChartAndPresets()
        {
            using (Machine machine = Started(app =>
            {
                app.Click("hbStartupHistory");
                Assert.Contains("No startup data available.", app.WaitFor("txtNoData"));
            }))
            {
                AddBoot(machine, new DateTime(2026, 3, 1, 8, 0, 0), 55.5);
                AddBoot(machine, new DateTime(2026, 3, 20, 9, 30, 0), 41.2);
                AddBoot(machine, new DateTime(2026, 4, 2, 7, 15, 0), 38.8);
                Run(machine, app =>
                {
                    app.Click("hbStartupHistory");
                    app.WaitFor("XYChart MyChart range=2026-03-01 07:00:00..2026-04-02 08:15:00 data: 2026-04-02 07:15:00=38.8 | 2026-03-20 09:30:00=41.2 | 2026-03-01 08:00:00=55.5");
                    app.Click("btnWeek");
                    app.WaitFor("range=2026-03-26 07:15:00..2026-04-04 07:15:00");
                });
            }
        }

        // A chosen language is stored, the texts and the rescanned startup manager come in it, and it stays after a restart.
        [Fact]
        public void LanguageSwitchesAndStays()
        {
            using (Machine machine = new Machine())
            {
                Run(machine, app =>
                {
                    app.Click("hbSettings");
                    app.Select("cbxLang", 5);
                    app.WaitFor("Wersja 1.0.0");
                    app.Click("hbStartupManager");
                    app.WaitFor("tbApplicationsStats \"Uruchamiane: 0");
                });
                Assert.Equal("pl", machine.Query("SELECT Value FROM Settings WHERE Name='ForceLanguage'"));
                Run(machine, app =>
                {
                    app.Click("hbSettings");
                    Assert.Contains("cbxLang selected=5", app.WaitFor("Wersja 1.0.0"));
                });
            }
        }

        // The box shows the setting as the upgrade left it (it showed the value from before), a click stores False.
        [Fact]
        public void MeasureBoottimeBoxStoresSetting()
        {
            using (Machine machine = new Machine())
            {
                Run(machine, app =>
                {
                    app.Click("hbSettings");
                    Assert.Contains("chbMeasureBoottime [x]", app.Show());
                    app.Click("chbMeasureBoottime");
                });
                Assert.Equal("False", machine.Query("SELECT Value FROM Settings WHERE Name='MeasureBoottime'"));
                Run(machine, app =>
                {
                    app.Click("hbSettings");
                    Assert.Contains("chbMeasureBoottime [ ]", app.Show());
                });
            }
        }

        // Minimize and a drag reach the window; exit closes it with the exit line in App.log.
        [Fact]
        public void MinimizeDragExit()
        {
            using (Machine machine = new Machine())
            using (LauncherProcess app = machine.Start())
            {
                app.WaitFor(Loaded);
                app.Click("btnMinimize");
                app.Click("LayoutRoot");
                Assert.Contains("MainPage window=Minimized drags=1", app.Show());
                app.Click("btnExit");
                Assert.Matches(@"Exit: </U>\s*<I>[^<]*---x---", machine.AppLog);
            }
        }

        // A boot whose time does not parse leaves the presets on an empty range; 1W then throws unhandled: the
        // message shows, App.log has it, the web services keep the report and the app closes.
        [Fact]
        public void UnhandledErrorShownLoggedReported()
        {
            using (Machine machine = Started(app => { }))
            {
                AddBoot(machine, "not a time", 30);
                using (LauncherProcess app = machine.Start())
                {
                    app.WaitFor(Loaded);
                    app.Click("hbStartupHistory");
                    app.WaitFor("btnWeek");
                    app.Click("btnWeek");
                    Assert.Contains("An unhandled exception has been caught", app.Output);
                    string errors = machine.RootPath("webservices/errors/x").TrimEnd('x');
                    Assert.True(Until(() => Directory.GetFiles(errors).Any(f => File.ReadAllText(f).Contains("HistoryStartupControl.Button_Click"))));
                    Assert.True(Until(() => Regex.IsMatch(machine.AppLog, @"HistoryStartupControl\.Button_Click[\s\S]*---x---")));
                }
            }
        }

        // A user event goes to App.log and to the service's HTTP.Send; over 30 days after the first run only to App.log.
        [Fact]
        public void UsageEventsLoggedAndSent()
        {
            using (Machine machine = new Machine())
            {
                // An id of its own added after the empty one: the later value counts (the repeated key stopped the load).
                string config = machine.RootPath("Program Files/PC Speed Up/App.config");
                File.WriteAllText(config, File.ReadAllText(config).Replace("\"UniqueID\" value=\"\" />", "\"UniqueID\" value=\"\" /><add key=\"UniqueID\" value=\"u-16\" />"));
                string events = machine.RootPath("ProgramData/PCSpeedUp/" + Environment.UserName + "/Events.log");
                Run(machine, app => app.Click("hbSettings"));
                Assert.Contains("; Settings: </U>", machine.AppLog);
                Assert.Contains("\"uniqueID\":\"u-16\",\"productID\":22,\"version\":\"1.0.0.0\",\"Settings\":\"\"}", File.ReadAllText(events));
                Exec(machine, "UPDATE Settings SET Value=@p0 WHERE Name='FirstRun';", DateTime.UtcNow.AddDays(-40).ToString(CultureInfo.InvariantCulture));
                Run(machine, app => app.Click("hbToolbarBlocker"));
                Assert.Contains("; ToolbarBlocker: </U>", machine.AppLog);
                Assert.DoesNotContain("ToolbarBlocker", File.ReadAllText(events));
            }
        }

        // A machine on which the app has run once (the database exists), with this machine's own boot kept out of the data.
        private static Machine Started(Action<LauncherProcess> steps)
        {
            Machine machine = new Machine();
            Run(machine, steps);
            Exec(machine, "UPDATE Settings SET Value='False' WHERE Name='MeasureBoottime'; DELETE FROM Boots;");
            return machine;
        }

        // Starts the app, waits until it is loaded, does the steps and quits.
        private static void Run(Machine machine, Action<LauncherProcess> steps)
        {
            using (LauncherProcess app = machine.Start())
            {
                app.WaitFor(Loaded);
                steps(app);
                Assert.True(app.Quit());
            }
        }

        // A boot as the service records it.
        private static void AddBoot(Machine machine, object idle, double uptime)
        {
            Exec(machine, "INSERT INTO Boots(Idle, LoginToIdle, WinlogonToIdle, UptimeAtIdle, USBCacheActive) VALUES(@p0, @p1, @p1, @p1, 0);",
                idle is DateTime ? ((DateTime)idle).ToString("yyyyMMddHHmmss") : idle, uptime);
        }

        private static void Exec(Machine machine, string sql, params object[] values)
        {
            using (SqliteConnection db = new SqliteConnection("Data Source=" + machine.DbPath + ";Pooling=False"))
            {
                db.Open();
                SqliteCommand command = db.CreateCommand();
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        private static bool Until(Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++)
                Thread.Sleep(200);
            return done();
        }

        private static double Gauge(string shown, string name)
        {
            string line = shown.Split('\n').First(l => l.Contains(name));
            return double.Parse(line.Split('"')[1], CultureInfo.InvariantCulture);
        }

        private static double Kb(string[] meminfo, string key)
        {
            return double.Parse(meminfo.First(l => l.StartsWith(key)).Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]);
        }
    }
}
