using System;
using System.IO;
using System.Linq;
using PCSpeedUp.Misc;
using Xunit;

namespace PCSpeedUpFree.Tests
{
    [Collection("app")]
    public class MachineTests
    {
        private readonly Machine machine;

        public MachineTests(AppMachine app)
        {
            machine = app.Machine;
        }

        // Issue 4: the app's registry, file, folder, settings and counter helpers, called as the app calls them, read the machine.
        [Fact]
        public void AppHelpersReadTheMachine()
        {
            string run = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Run";
            string command = @"""%ProgramFiles%\Sample\Updater.exe"" /min";
            machine.SetValue(run, "Updater", "ExpandString", command);
            machine.SetValue(run, "Delay", "DWord", "7");
            File.WriteAllText(machine.RootPath("Program Files/Sample/updater.exe"), "SampleUpdater");

            Assert.Equal(new[] { "Delay", "Updater" }, RegistryHelper.GetValueNames(run).OrderBy(n => n));
            Assert.Equal(7, RegistryHelper.GetValue(run, "Delay"));
            Assert.Equal(command, RegistryHelper.GetValue(run, "Updater", null, RegistryValueOptions.DoNotExpandEnvironmentNames));
            Assert.Equal(command.Replace("%ProgramFiles%", Path.Combine(machine.Root, "Program Files")), RegistryHelper.GetValue(run, "Updater"));
            Assert.True(Utils.FileExists(FileHelper.GetPossiblePaths(command)[0]));
            Assert.NotEqual("", FileHelper.FileExists(@"%ProgramFiles%\Sample\Updater.exe"));
            Assert.False(Utils.FileExists(@"%ProgramFiles%\Sample\Other.exe"));
            Assert.Equal(machine.RootPath("Users/" + System.Environment.UserName + "/AppData/Roaming/Microsoft/Windows/Start Menu/Programs/Startup/x").TrimEnd('x', '/'),
                PCSpeedUp.Misc.Environment.GetFolderPath(PCSpeedUp.Misc.Environment.SpecialFolder.Startup));
            Assert.Equal("http://127.0.0.1:4580/logStartupAppsServices.asmx", ConfigurationManager.AppSettings["LogStartupAppsServicesUrl"]);
            Assert.Equal(machine.RootPath("Program Files/PC Speed Up/App.config"), Path.Combine(ConfigurationManager.ApplicationPath, "App.config"));

            // The dashboard's counters, as CPUUsage reads them: this machine's memory and CPU times.
            ulong total, available;
            Assert.True(Utils.GlobalMemoryStatusEx(out total, out available));
            string memTotal = File.ReadLines("/proc/meminfo").First(l => l.StartsWith("MemTotal:"));
            Assert.Equal(ulong.Parse(memTotal.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) * 1024, total);
            Assert.InRange(available, 1UL, total);
            TimeSpan idle, kernel, user;
            CPUUsage.GetSystemTimes(out idle, out kernel, out user);
            Assert.True(idle > TimeSpan.Zero && kernel >= idle && user > TimeSpan.Zero);
        }

        // Registry writes go through the service and reads through the COM helper: each sees what the other keeps.
        [Fact]
        public void RegistryWrittenThroughServiceReadsBack()
        {
            string key = @"HKEY_CURRENT_USER\Software\PCSU Test";
            RegistryHelper.SetValue(key, "Path", @"C:\Bücher\x.exe", RegistryValueKind.String);
            RegistryHelper.SetValue(key, "Count", -5, RegistryValueKind.DWord);
            Assert.Equal(@"C:\Bücher\x.exe", RegistryHelper.GetValue(key, "Path"));
            Assert.Equal(-5, RegistryHelper.GetValue(key, "Count"));
            Assert.True(RegistryHelper.DeleteValue(key, "Path"));
            Assert.Null(RegistryHelper.GetValue(key, "Path"));
            Assert.True(RegistryHelper.DeleteValue(key, "Path"));   // already absent counts as done
        }
    }
}
