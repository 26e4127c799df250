/*
 * Loads key/value settings once, on first use, from an App.config file in the application's
 * install folder. The AppSettings getter builds the dictionary under a lock through ReadSettings.
 * ReadSettings finds the folder from a chain of four registry values and stores it in the static
 * ApplicationPath. It then reads the file text through COMHelper.SysUtils.ReadLines and collects
 * the key and value attributes of every <add> element. If no path is found or the file is empty, a
 * message box is shown and the empty dictionary is still cached, so later reads do not retry.
 */
using System.Collections.Generic;

namespace PCSpeedUp.Misc
{
    public class ConfigurationManager
    {
        /// <summary>
        /// Null until AppSettings is first read; after that it holds the loaded dictionary, which
        /// may be empty, for the life of the process.
        /// </summary>
        private static Dictionary<string, string> appSettings = null;
        private static object lockObject = new object();
        /// <summary>
        /// Set only as a side effect of the first AppSettings read, so it stays null before that
        /// and when no registry value is found.
        /// </summary>
        public static string ApplicationPath = null;

        /// <summary>
        /// All members are static, so no instances are created.
        /// </summary>
        private ConfigurationManager() { }

        public static Dictionary<string, string> AppSettings
        {
            get
            {
                // Double-checked locking: the outer test skips the lock after the first load, the
                // inner one stops a second load. The dictionary is published only after
                // ReadSettings has filled it, so no thread sees it part-filled.
                if (appSettings == null)
                {
                    lock (lockObject)
                    {
                        if (appSettings == null)
                        {
                            Dictionary<string, string> settings = new Dictionary<string, string>();
                            // If ReadSettings throws, for example on malformed XML, appSettings
                            // stays null and the next read runs the whole load again.
                            ReadSettings(settings);
                            appSettings = settings;
                        }
                    }
                }

                return appSettings;
            }
        }

        /// <summary>
        /// Fills the caller's dictionary in place and returns early, leaving it empty, when no path
        /// is found or the file text is empty.
        /// </summary>
        private static void ReadSettings(Dictionary<string, string> settings)
        {
            // try the product's ApplicationPath value
            string appAbsPath = (string)RegistryHelper.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Rallarix Limited\PC Speed Up",
                "ApplicationPath", null);

            // Only this first value is used as the folder itself; each fallback has everything
            // from its last backslash onward cut off, so "C:\Apps\Tool\" or
            // "C:\Apps\Tool\setup.exe" both give "C:\Apps\Tool".
            if (string.IsNullOrEmpty(appAbsPath))
            {   // try the product's Uninstaller value
                appAbsPath = (string)RegistryHelper.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Rallarix Limited\PC Speed Up",
                    "Uninstaller", null);

                if (string.IsNullOrEmpty(appAbsPath))
                {   // try HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\PCSU-SL_is1\InstallLocation
                    appAbsPath = (string)RegistryHelper.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\PCSU-SL_is1",
                        "InstallLocation", null);

                    if (string.IsNullOrEmpty(appAbsPath))
                    {   // try HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\PCSU-SL_is1\UninstallString
                        appAbsPath = (string)RegistryHelper.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\PCSU-SL_is1",
                            "UninstallString", null);

                        if (string.IsNullOrEmpty(appAbsPath))
                        {
                            // Shows a message and leaves the settings empty.
                            System.Windows.MessageBox.Show("ERROR: ApplicationPath is empty or missing");
                            return;
                        }
                        else
                            ApplicationPath = appAbsPath.Substring(0, appAbsPath.LastIndexOf("\\"));
                    }
                    else
                        ApplicationPath = appAbsPath.Substring(0, appAbsPath.LastIndexOf("\\"));
                }
                else
                    ApplicationPath = appAbsPath.Substring(0, appAbsPath.LastIndexOf("\\"));
            }
            else
                ApplicationPath = appAbsPath;

            // Final path is: <application path>\App.config
            string appConfigPath = System.IO.Path.Combine(ApplicationPath, "App.config");

            // The whole file comes back as one string, and null or empty text stops the load.
            string configurationSection = COMHelper.SysUtils.ReadLines(appConfigPath);
            if (string.IsNullOrEmpty(configurationSection))
            {
                // Shows a message and leaves the settings empty.
                System.Windows.MessageBox.Show("ERROR: App.config is empty");
                return;
            }

            System.Xml.XmlReader configReader = null;
            
            try
            {
                // Every node in the document is walked, so an <add> element counts wherever it
                // sits, not only inside one section.
                configReader = System.Xml.XmlReader.Create(new System.IO.StringReader(configurationSection));

                // read all <add> nodes
                while (configReader.Read())
                {
                    // found <add key="" value="" /> entries
                    if (configReader.NodeType == System.Xml.XmlNodeType.Element &&
                        configReader.Name == "add")
                    {
                        // XmlReader.GetAttribute returns null for a missing attribute, so a stored
                        // value can be null.
                        string key = configReader.GetAttribute("key");
                        string val = configReader.GetAttribute("value");

                        // A repeated key takes the later value.
                        settings[key] = val;
                    }
                }
            }
            finally
            {
                // The null test covers XmlReader.Create throwing before the variable is assigned.
                if (configReader != null)
                {
                    configReader.Dispose();
                }
            }
        }
    }
}
