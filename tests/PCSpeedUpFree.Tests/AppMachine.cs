using System;
using PCSpeedUp.Misc;
using Xunit;

namespace PCSpeedUpFree.Tests
{
    // The app's own classes run in this process on one machine, as their statics (DB, the service proxy's socket,
    // COM objects, settings) are set up once a process; connected and initialised as App.Application_Startup does.
    public sealed class AppMachine : IDisposable
    {
        public Machine Machine { get; } = new Machine();

        public AppMachine()
        {
            App.AppLogPath = Machine.RootPath("Users/" + System.Environment.UserName + "/Documents/PCSpeedUp/App.log");
            string homePath = (string)RegistryHelper.GetValue(@"HKEY_CURRENT_USER\Volatile Environment", "HOMEPATH", "", RegistryValueOptions.DoNotExpandEnvironmentNames);
            string personalPath = (string)RegistryHelper.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Personal", "", RegistryValueOptions.DoNotExpandEnvironmentNames);
            byte[] reply;
            Assert.True(PCSpeedUpSvcProxy.Instance.Connect());
            Assert.True(PCSpeedUpSvcProxy.Instance.Execute("Initialize", out reply, homePath, personalPath));
            Assert.Equal(1, BitConverter.ToInt32(reply, 0));
        }

        public void Dispose()
        {
            PCSpeedUpSvcProxy.Instance.Disconnect();
            Machine.Dispose();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppMachine>
    {
    }
}
