using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Messaging;
using System.Reflection;
using System.IO;
using PCSpeedUp;
using PCSpeedUp.Misc;
using PCSpeedUp.Database;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace PCSpeedUpFree
{
    public partial class App : Application
    {
        #region Variables

        /// <summary>
        /// Application log path.
        /// </summary>
        static public String AppLogPath;
        /// <summary>
        /// Restore points path.
        /// </summary>
        static public String RestorePointsPath;
        /// <summary>
        /// Holder for the first execution timestamp
        ///   which is retrieved from DB.
        /// </summary>
        static public DateTime FirstRun = DateTime.MinValue;
        /// <summary>
        /// This is set near the end of Application_Startup, just before MainPage is created, so
        /// code running earlier sees the enum default, WindowsXp.
        /// </summary>
        static public WindowsVersion winVersion;
        /// <summary>
        /// Holder for the current status of the CPU Usage.
        /// </summary>
        static public Int32 CPUUsageStatus = 0;

        /// <summary>
        /// Flag which represent if it's the first time when
        ///   the application is running.
        /// </summary>
        static public Boolean IsFirstTime = false;

        /// <summary>
        /// Flag which keeps track if we've made an update to the Database.
        /// </summary>
        static public bool IsDBUpdated = false;
        /// <summary>
        /// Holder for the unique id that will identify the user.
        /// </summary>
        static public String UniqueID = "";
        /// <summary>
        /// The value stays null unless it is set elsewhere; nothing in startup assigns it.
        /// </summary>
        static public String CampaignID;
        /// <summary>
        /// Holder for the Language
        /// </summary>
        static public String Language;
        public static ObservableCollection<BrowserExtensionProblem> ToolbarsAddonsCollection = null;

        public static bool StartupLoaded = false;

        /// <summary>
        /// Timestamp which will be used when doing actions.
        /// </summary>
        static public DateTime lastActionStart = DateTime.MinValue;

        /// <summary>
        /// Timestamp which will be used to save the last timestamp when
        ///   there was a problem to send data to the server.
        /// </summary>
        static public DateTime lastConnectionProblem = DateTime.MinValue;

        /// <summary>
        /// Timestamp which will be used to check when the last exception was
        ///   reported to our servers
        /// </summary>
        static public DateTime lastSentException = DateTime.MinValue;

        /// <summary>
        /// Holder for the last data sent to our servers
        /// </summary>
        static public string lastSentExceptionData = null;

        /// <summary>
        /// Holder for the number of exceptions sent to our servers
        /// </summary>
        static public int SentExceptions = 0;

        /// <summary>
        /// Holder for the application version
        /// </summary>
        private static string _version = "";

        /// <summary>
        /// Holder for the OS Version
        /// </summary>
        private static string _osVersion = "";

        /// <summary>
        /// Used to lock the webservice during our operations
        /// </summary>
        public static object WebserviceLock = new object();

        /// <summary>
        /// Holder for the main page
        /// </summary>
        public static MainPage MainPage = null;

        /// <summary>
        /// Holder for the boottime list.
        /// Used to draw diagram.
        /// </summary>
        public static List<HistoryStartupControl.WindowsBoottime> CoordinateData;

        #endregion

        #region Event handlers

        /// <summary>
        /// The handlers are attached before InitializeComponent, so a failure during startup is
        /// still routed to Application_UnhandledException.
        /// </summary>
        public App() {
            this.UnhandledException += this.Application_UnhandledException;
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e) {
            bool configuredID = false;
            try {
                // TryGetValue writes null into UniqueID when the key is missing. In that case a
                // new Guid is generated, so UniqueID is normally set before the database is read.
                ConfigurationManager.AppSettings.TryGetValue("UniqueID", out UniqueID);
                configuredID = !string.IsNullOrEmpty(UniqueID);
                if (string.IsNullOrEmpty(UniqueID)) {
                    UniqueID = Guid.NewGuid().ToString();
                }
            } catch (Exception) { }

            String myDocuments = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            String applicationFolder = System.IO.Path.Combine(myDocuments, "PCSpeedUp");

            // Both folders must exist before anything is logged, because AppLogPath points inside
            // applicationFolder. If creation fails, startup is aborted with an exception that
            // reaches Application_UnhandledException.
            if (!COMHelper.SysUtils.DirectoryExists(applicationFolder)) {
                if (!COMHelper.SysUtils.CreateDirectory(applicationFolder)) {
                    throw new Exception("ERROR: CreateDirectory: " + applicationFolder);
                }
            }

            AppLogPath = System.IO.Path.Combine(applicationFolder, "App.log");

            RestorePointsPath = System.IO.Path.Combine(applicationFolder, "RestorePoints");

            if (!COMHelper.SysUtils.DirectoryExists(RestorePointsPath)) {
                if (COMHelper.SysUtils.CreateDirectory(RestorePointsPath)) {
                    Logger.Instance.LogMessage("Application folders created: RestorePoints", Logger.MessageType.Info);
                }
                else {
                    throw new Exception("ERROR: CreateDirectory: " + RestorePointsPath);
                }
            }

            Logger.Instance.LogMessage("---------------------------------------------------------------------", Logger.MessageType.Info);

            // The single-instance check runs after the folders exist, because the Logger writes to
            // App.log inside them. It runs before the service connection, so a second instance
            // exits without touching the service.
            if (IsApplicationAlreadyRunning()) {
                Logger.Instance.LogMessage("Application is already running... Closing current instance", Logger.MessageType.Info);
                Application.Current.MainWindow.Close();
                return;
            }

            if (!PCSpeedUpSvcProxy.Instance.Connect()) {
                Logger.Instance.LogMessage("WARNING: Initialize: Could not connect to the PCSUService.exe service.", Logger.MessageType.Warning);
                System.Windows.MessageBox.Show("Could not connect to the PCSUService.exe service. Please make sure that the service is running or contact our support to help you with this operation.", "ERROR", MessageBoxButton.OK);
                Application.Current.MainWindow.Close();
                return;
            }

            String homePath = (String)RegistryHelper.GetValue("HKEY_CURRENT_USER\\Volatile Environment", "HOMEPATH", "", RegistryValueOptions.DoNotExpandEnvironmentNames);
            String personalPath = (String)RegistryHelper.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal", "", RegistryValueOptions.DoNotExpandEnvironmentNames);

            // MyDocuments is used as a fallback only when both registry values are empty. If only
            // one of them is missing, both are passed on as they are.
            if (String.IsNullOrEmpty(homePath) && String.IsNullOrEmpty(personalPath)) {
                Logger.Instance.LogMessage(String.Format("WARNING: Initialize: Registry values are empty, using MyDocuments: " + "HOMEPATH={0}; Personal={1}; MyDocuments={2};", homePath, personalPath, myDocuments), Logger.MessageType.Warning);

                if (!String.IsNullOrEmpty(myDocuments)) {
                    personalPath = myDocuments;
                }
                else {
                    throw new Exception("ERROR: Initialize: registry values are missing");
                }
            }

            byte[] initializeReply = null;

            // The service receives homePath and personalPath as they are. When both registry
            // values were empty, personalPath has been replaced by MyDocuments, but homePath may
            // still be empty here.
            if (!PCSpeedUpSvcProxy.Instance.Execute("Initialize", out initializeReply, homePath, personalPath)) {
                throw new Exception("ERROR: Initialize: Execute()");
            }

            // The service reply must hold at least four bytes, which are read as an Int32. Only
            // the value 1 counts as success; any other value, or a reply that is too short, ends
            // startup with an exception.
            Int32 iRetVal = BitConverter.ToInt32(initializeReply, 0);
            if (iRetVal != 1) {
                throw new Exception("ERROR: Initialize: returned: " + iRetVal);
            }


            //--- Retrieving the unique id
            var settingUniqueID = DB.GetSettingValue("UniqueID");
            // The first run is detected from the database rather than the config file, because the
            // config may supply a UniqueID that the database has not yet stored.
            IsFirstTime = String.IsNullOrEmpty(settingUniqueID);

            // When the configured id differs from the stored one, the id is saved and FirstRun is
            // reset to now (UTC). A changed id therefore restarts the first-run date. A new Guid is
            // saved only on the first run.
            if (!String.IsNullOrEmpty(UniqueID) && (configuredID || IsFirstTime)) {
                if (settingUniqueID != UniqueID) {
                    DB.SetSettingValue("UniqueID", UniqueID);
                    DB.SetSettingValue("FirstRun", DateTime.UtcNow);
                }
            }
            else {
                // This branch is reached when the config value is empty and the database already
                // holds an id (or the Guid fallback at the start failed), so the stored id is used.
                UniqueID = settingUniqueID;
            }

            // This read must come after the write above, so that a new or changed id gets the
            // FirstRun value that was just saved.
            FirstRun = DB.GetSettingValueAsDateTime("FirstRun");

            // INSERT OR IGNORE makes this safe to run on every startup. Once a Scans row with ID 1
            // exists, later runs leave it unchanged.
            DB.ExecuteNonQuery("INSERT OR IGNORE INTO Scans(ID, Start, End, Status) " + "VALUES(1, CURRENT_TIMESTAMP, CURRENT_TIMESTAMP, 5);", true);

            // Get Windows version
            winVersion = GetWindowsVersion();
            
            // All good, do the rest
            MainPage = new MainPage();
            this.RootVisual = MainPage;
        }

        private void Application_Exit(object sender, EventArgs e) {
            Logger.Instance.LogMessage("---------------------------------x-----------------------------------", Logger.MessageType.Info);
        }

        //--- Application UnHandled Exception
        /// <summary>
        /// This method will be executed automatically when an unhandled exception occurs,
        ///   which will make the application to stop/close.
        /// </summary>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e) {
            // With a debugger attached, the exception is left unhandled so it breaks into the
            // debugger. Otherwise it is marked handled, shown, reported, and the window is closed.
            if (!System.Diagnostics.Debugger.IsAttached) {

                e.Handled = true;
                System.Windows.MessageBox.Show(String.Format("An unhandled exception has been caught. " +
                                              "This usually means there is a serious problem on your computer. " +
                                              "Please make a screenshot of this error and send it to our support team.\n\n" +
                                              "Thank you.\n\n\n" +
                                              "Exception Details:\n{0}\n\nStackTrace:\n{1}", e.ExceptionObject.Message, e.ExceptionObject.StackTrace), "ERROR", MessageBoxButton.OK);
                Logger.Instance.LogAndReportException(e.ExceptionObject);

                // We are closing our Application
                Application.Current.MainWindow.Close();
            }
        }

        #endregion

        #region Helper methods

        private bool IsApplicationAlreadyRunning() {
            try {
                // The receiver name works as a system-wide lock. A second listener with the same
                // name fails with ListenFailedException. Any other failure is logged, and the app
                // is treated as not already running.
                LocalMessageReceiver receiver = new LocalMessageReceiver("PCSU-SL-SingleInstance");

                receiver.Listen();
            } catch (ListenFailedException) {
                return true;
            } catch (Exception ex) {
                Logger.Instance.LogAndReportException(ex);
            }

            return false;
        }

        /// <summary>
        /// Return the Windows Version.
        /// </summary>
        /// <returns></returns>
        public static WindowsVersion GetWindowsVersion() {
            try {
                // Takes the first three characters of the version string, so "6.1.7601.65536"
                // gives "6.1". Any major or minor number above 9 (for example "10.0") yields a
                // three-character prefix that matches none of the cases below, and the result is
                // Unknown.
                string windowsVersion = System.Environment.OSVersion.Version.ToString().Substring(0, 3);

                if (!string.IsNullOrEmpty(windowsVersion)) {
                    if ((windowsVersion == "5.1") || (windowsVersion == "5.2")) {
                        return WindowsVersion.WindowsXp;
                    }
                    else if (windowsVersion == "6.0") {
                        return WindowsVersion.WindowsVista;
                    }
                    else if (windowsVersion == "6.1") {
                        return WindowsVersion.Windows7;
                    }
                    else if (windowsVersion == "6.2") {
                        return WindowsVersion.Windows8;
                    }
                }
            }
            catch (Exception ex) {
                Logger.Instance.LogAndReportException(ex);
            }
            return WindowsVersion.Unknown;
        }
        /// <summary>
        /// Retrieve the PCSpeedUp App Version.
        /// </summary>
        public static String Version {
            get {
                // The value is cached after the first successful read. If reading fails, _version
                // stays "" and the lookup is retried on the next access.
                if (_version == "") {
                    try {
                        var assemblyName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);

                        _version = assemblyName.Version.ToString();
                    }
                    catch (Exception e) {
                        Logger.Instance.LogAndReportException(e);
                    }
                }

                return _version;
            }
        }

        public static String OSVersion {
            get {
                // The OS version is cached the same way as Version: an empty string means it has
                // not been read yet, or the last read failed.
                if (_osVersion == "") {
                    try {
                        _osVersion = System.Environment.OSVersion.ToString();
                    }
                    catch (Exception ex) {
                        Logger.Instance.LogAndReportException(ex);
                    }
                }

                return _osVersion;
            }
        }
        #endregion

        public enum WindowsVersion {
            WindowsXp,
            WindowsVista,
            Windows7,
            Windows8,
            Unknown
        }

        /// <summary>
        /// Bits of CPUUsageStatus, set once the failure of a reading has been logged.
        /// </summary>
        public static class CPUUsageErrorStatus {
            public const int GetCPUUsage = 1, GetRAMUsage = 2, GetNetworkStatus = 4;
        }
    }
}
