using Xunit;

namespace PCSpeedUpFree.Tests
{
    public class StartTests
    {
        // Issue 6: the app started as the launcher does reaches MainPage_Loaded.
        [Fact]
        public void LauncherStartsAppToDashboard()
        {
            using (Machine machine = new Machine())
            using (LauncherProcess app = machine.Start())
            {
                Assert.Contains("txtVersion \"Version 1.0.0\"", app.WaitFor("Version 1.0.0"));
                Assert.Contains("applicationStart", machine.AppLog);
                Assert.True(app.Quit());
            }
        }
    }
}
