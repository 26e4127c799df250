using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using WindowsStandIn;
using Xunit;

namespace PCSpeedUpFree.Tests
{
    public class ToolbarTests
    {
        // BLToolbars locations of the Babylon Toolbar as the scanner reads them on a 64-bit machine.
        private const string Babylon = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\";
        private const string Chrome = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Google\Chrome\Extensions\dhkplhfnhceodhffomolpfigojocbpcb";
        private static readonly string Profile = "Users/" + Environment.UserName + "/AppData/Roaming/Mozilla/Firefox/Profiles/p1.default/extensions/";

        // A click on the slider's other side starts the blocker in the service; a listed toolbar that then
        // appears in the registry is removed and counted on the page and the dashboard; a click on the off side stops it.
        [Fact]
        public void BlockerSwitchesAndBlocks()
        {
            using (Machine machine = new Machine())
            using (LauncherProcess app = machine.Start())
            {
                app.WaitFor("Version 1.0.0");
                app.Click("hbToolbarBlocker");
                app.Click("toolbarBlockerSlider", 80, 5);
                Assert.Equal("Start", machine.Query("SELECT Value FROM Settings WHERE Name='ToolbarBlocker'"));
                machine.SetValue(Chrome, "path", "String", "x");
                for (int i = 0; i < 50 && machine.Query("SELECT Value FROM Settings WHERE Name='ToolbarsBlocked'") != "1"; i++)
                    Thread.Sleep(200);
                Assert.False(RegistryStore.KeyExists(Chrome));
                app.Click("hbToolbarBlocker");
                Assert.Contains("txtToolbarBlockedCount \"1\"", app.Show());
                app.Click("hbDashboard");
                Assert.Contains("stcToolbarStatus", app.Show());
                app.Click("hbToolbarBlocker");
                app.Click("toolbarBlockerSlider", 10, 5);
                Assert.Equal("Stop", machine.Query("SELECT Value FROM Settings WHERE Name='ToolbarBlocker'"));
                app.Click("hbDashboard");
                Assert.DoesNotContain("stcToolbarStatus", app.Show());
            }
        }

        // With the service gone the command fails; it is logged and the slider stays off (it switched though
        // nothing was applied; the service proxy took the closed connection's empty receive for "wait more", recursing
        // until the stack overflowed).
        [Fact]
        public void BlockerCommandFailureIsLogged()
        {
            using (Machine machine = new Machine())
            using (LauncherProcess app = machine.Start())
            {
                app.WaitFor("Version 1.0.0");
                machine.StopService();
                app.Click("hbToolbarBlocker");
                app.Click("toolbarBlockerSlider", 80, 5);
                Assert.Contains("toolbarBlockerSlider value=0", app.Show());
                Assert.Contains("ERROR: ToolbarBlocker.Start: Execute()", machine.AppLog);
            }
        }

        // The silent scan lists the toolbar's IE, Chrome, Firefox and uninstaller entries selected; Remove
        // runs the uninstaller through the service, takes the entries away, marks them Fixed and counts the toolbar.
        [Fact]
        public void RemoverFindsAndRemovesToolbar()
        {
            using (Machine machine = new Machine())
            {
                string bho = Babylon + @"Explorer\Browser Helper Objects\{2EECD738-5844-4a99-B4B6-146BF802613B}";
                machine.SetValue(bho, "NoExplorer", "DWord", "1");
                machine.SetValue(Chrome, "version", "String", "1.0");
                machine.SetValue(Chrome, "path", "String", "x");
                File.WriteAllText(machine.RootPath(Profile + "ffxtlbr@babylon.com/chrome/b.jar"), "");
                string uninstalled = machine.RootPath("uninstalled");
                machine.SetValue(Babylon + @"Uninstall\{E55E7026-EF2A-4A17-AAA7-DB98EA3FD1B1}", "UninstallString", "String", "touch " + uninstalled);
                using (LauncherProcess app = machine.Start())
                {
                    app.WaitFor("Version 1.0.0");
                    app.Click("hbToolbarRemover");
                    string list = app.WaitFor("UNINSTALLER");
                    foreach (string entry in new[] { "\"IE\" | \"UNINSTALLER\"", "\"IE\" | \"REGISTRY\"", "\"Chrome\" | \"REGISTRY\"", "\"Firefox\" | \"FOLDER\"", "\"Firefox\" | \"FILE\"" })
                        Assert.Contains("[x] | \"Babylon Toolbar\" | " + entry, list);
                    app.Click("btnRemove");
                    string done = app.WaitFor("Button btnRemove");
                    Assert.Contains("\"Fixed\"", done);
                    Assert.DoesNotContain("\"Failed\"", done);
                    Assert.True(File.Exists(uninstalled));
                    Assert.False(RegistryStore.KeyExists(bho) || RegistryStore.KeyExists(Chrome) || Directory.Exists(machine.RootPath(Profile + "ffxtlbr@babylon.com")));
                    Assert.Equal("1", machine.Query("SELECT Value FROM Settings WHERE Name='ToolbarsRemoved'"));
                    app.Click("hbDashboard");
                    Assert.Contains("countToolbarRemoved \"1\"", app.Show());
                }
            }
        }

        // With Chrome running the first Remove takes ASK and Babylon and keeps Brothersoft's Chrome
        // entries; once Chrome has ended the second takes those and counts only Brothersoft (it counted all three again).
        [Fact]
        public void RemoverCountsEachToolbarOnce()
        {
            using (Machine machine = new Machine())
            {
                string bhos = Babylon + @"Explorer\Browser Helper Objects\";
                machine.SetValue(bhos + "{D4027C7F-154A-4066-A1AD-4243D8127440}", "NoExplorer", "DWord", "1");
                machine.SetValue(bhos + "{2EECD738-5844-4a99-B4B6-146BF802613B}", "NoExplorer", "DWord", "1");
                string brothersoft = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Google\Chrome\Extensions\bhnjjbcnbmjmhgpliahlamecmbejpaol";
                string crx = machine.RootPath("brothersoft.crx");
                File.WriteAllText(crx, "");
                machine.SetValue(brothersoft, "path", "String", crx);
                File.Copy("/bin/sleep", machine.RootPath("chrome"));
                using (Process chrome = Process.Start(machine.RootPath("chrome"), "600"))
                using (LauncherProcess app = machine.Start())
                {
                    app.WaitFor("Version 1.0.0");
                    app.Click("hbToolbarRemover");
                    app.WaitFor("Brothersoft Toolbar");
                    app.Click("btnRemove");
                    app.WaitFor("Button btnRemove");
                    Assert.True(RegistryStore.KeyExists(brothersoft));
                    Assert.Equal("2", machine.Query("SELECT Value FROM Settings WHERE Name='ToolbarsRemoved'"));
                    chrome.Kill();
                    chrome.WaitForExit();
                    app.Click("btnRemove");
                    app.WaitFor("Button btnRemove");
                    Assert.False(RegistryStore.KeyExists(brothersoft));
                    Assert.Equal("3", machine.Query("SELECT Value FROM Settings WHERE Name='ToolbarsRemoved'"));
                    app.Click("hbDashboard");
                    Assert.Contains("countToolbarRemoved \"3\"", app.Show());
                }
            }
        }

        // A Firefox add-on file the app deletes itself is Fixed without the service (the COM helper's
        // DirectoryOrFileDelete answers non-zero when it deleted; the remover took that for a failure).
        [Fact]
        public void RemovedFileIsFixedWithoutService()
        {
            using (Machine machine = new Machine())
            {
                string addon = machine.RootPath(Profile + "toolbar@ask.com");
                File.WriteAllText(addon, "");
                using (LauncherProcess app = machine.Start())
                {
                    app.WaitFor("Version 1.0.0");
                    app.Click("hbToolbarRemover");
                    app.WaitFor("toolbar@ask.com");
                    machine.StopService();
                    app.Click("btnRemove");
                    Assert.Contains("\"Fixed\"", app.WaitFor("Button btnRemove"));
                    Assert.False(File.Exists(addon));
                }
            }
        }
    }
}
