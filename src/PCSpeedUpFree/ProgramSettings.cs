/*
 * Brings the local database and settings up to date after a version change, and keeps the per-user
 * Run registry value for the notifier in step with the AutoStart setting. CheckApplicationUpdated
 * compares the stored Version setting with App.Version. When they differ, it adds missing columns
 * and indexes, cleans boot data, saves the new version and resets the scan flags.
 * IsLaunchingAtStart and AddRemoveStartupKey share one Run value, which counts only when it ends
 * with the notifier executable name.
 */
using System;
using PCSpeedUp.Misc;
using PCSpeedUp.Database;
using System.Windows.Threading;
using System.IO;

namespace PCSpeedUpFree
{
    class ProgramSettings
    {
        public static bool CheckApplicationUpdated()
        {
            try
            {
                string oldVersion = DB.GetSettingValue("Version");
                if (oldVersion != App.Version)
                {
                    // The schema steps run unless this is a first run without IsDBUpdated; in that
                    // case only the settings below are written.
                    if (!App.IsFirstTime || App.IsDBUpdated)
                    {
                        Logger.Instance.LogMessage("oldVersion: " + oldVersion, Logger.MessageType.Info);
                        Logger.Instance.LogMessage("Checking database tables and indexes", Logger.MessageType.Info);

                        //V1.0.3.xxxx
                        DB.ExecuteNonQuery("ALTER TABLE Applications ADD COLUMN [DefaultAction] INTEGER  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Applications ADD COLUMN [FilePath] TEXT  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Boots ADD COLUMN [USBCacheActive] INTEGER  NULL;", false);

                        DB.ExecuteNonQuery("ALTER TABLE Boots ADD COLUMN [Status] INTEGER  NULL;", false);

                        DB.ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [LoadTimeChildren] REAL NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [TotalProcessorTimeChildren] REAL NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [TotalTransferCountChildren] REAL NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE BootApplications ADD COLUMN [PeakVirtualMemoryChildren] REAL NULL;", false);

                        DB.ExecuteNonQuery("UPDATE BootApplications SET CommandLine=TRIM(CommandLine);", true);
                        // Caps out-of-range timings: a LoadTime of 2500000 becomes 0.5, while
                        // 999999 is kept, and the children column gets the same rule.
                        DB.ExecuteNonQuery("UPDATE BootApplications SET LoadTime=0.5 WHERE LoadTime>1000000; UPDATE BootApplications SET LoadTimeChildren=0.5 WHERE LoadTimeChildren>1000000;", true);

                        // The ScanStartupApplications rows are deleted before their Startups rows,
                        // so none is left pointing at a removed ID. LOWER matches the name in any
                        // case, including the Run value name that AddRemoveStartupKey writes.
                        DB.ExecuteNonQuery("DELETE FROM ScanStartupApplications WHERE IDStartup IN (SELECT ID FROM Startups WHERE LOWER(ValueName)='pcspeedup'); DELETE FROM Startups WHERE LOWER(ValueName)='pcspeedup';", true);

                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Action] INTEGER  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [DefaultAction] INTEGER  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [UseDefaultAction] BOOLEAN  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Description] TEXT  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Question] TEXT  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Answer] TEXT  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Hints] TEXT  NULL;", false);
                        DB.ExecuteNonQuery("ALTER TABLE Startups ADD COLUMN [Note] TEXT  NULL;", false);

                        // IF NOT EXISTS lets these index statements run again on every later
                        // upgrade without failing.
                        DB.ExecuteNonQuery("CREATE UNIQUE INDEX IF NOT EXISTS [IDX_REGISTRYPROBLEMS_UQ1] ON [RegistryProblems]([Category]  ASC,[KeyName]  ASC,[ValueName]  ASC,[Inserted]  ASC);", true);
                        DB.ExecuteNonQuery("CREATE UNIQUE INDEX IF NOT EXISTS [IDX_STARTUPS_UQ1] ON [Startups](" +
      " [ValueName]  ASC," +
      " [ValueData]  ASC," +
      " [ValueType]  ASC" +
    " );", true);
                    }

                    //save new version to DB
                    DB.SetSettingValue("Version", App.Version);

                    // AutoStart is only defaulted when it is missing, so the user's choice
                    // survives upgrades, while the flags below are reset on every version change.
                    if (DB.GetSettingValue("AutoStart") == null) DB.SetSettingValue("AutoStart", bool.FalseString);
                    DB.SetSettingValue("MeasureBoottime", bool.TrueString);
                    if (!string.IsNullOrEmpty(DB.GetSettingValue("LastBoot"))) DB.SetSettingValue("LastBoot", "");
                    DB.SetSettingValue("ProblemsScanned", bool.FalseString);
                    DB.SetSettingValue("ProblemsFixed", bool.TrueString);
                    DB.SetSettingValue("StartupScanned", bool.FalseString);

                    DB.UpdateToolbarsData();
                }

                // Returns true also when the version is unchanged, and false only after a caught
                // exception.
                return true;
            }
            catch (Exception exp)
            {
                // A throw stops the sequence before the new Version is saved, so the next call
                // still sees the old version and runs the steps again.
                Logger.Instance.LogAndReportException(exp);
            }
            return false;
        }

        public static bool IsLaunchingAtStart()
        {
            try
            {
                string val = (string)PCSpeedUp.Misc.RegistryHelper.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Run", "PCSpeedUp", null);
                // Both checks must pass: AutoStart must equal bool.TrueString, and the Run value
                // must end with the notifier name, compared in lower case. A missing value yields
                // the null default and so gives false.
                return (DB.GetSettingValue("AutoStart") == bool.TrueString) && !string.IsNullOrEmpty(val) && val.ToLower().EndsWith("pcsunotifier.exe");
            }
            catch (Exception exp)
            {
                Logger.Instance.LogException(exp);
            }
            return false;
        }

        /// <summary>
        /// AutoStart is saved before the try, so it persists even if the registry step fails. The
        /// registry step runs whatever addKey is and only restores a missing or mismatched Run
        /// value, so with addKey false, IsLaunchingAtStart reports false through the setting.
        /// </summary>
        public static void AddRemoveStartupKey(bool addKey)
        {
            DB.SetSettingValue("AutoStart", addKey.ToString());
            try
            {
                string val = (string)PCSpeedUp.Misc.RegistryHelper.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Run", "PCSpeedUp", null);
                if (string.IsNullOrEmpty(val) || !val.ToLower().EndsWith("pcsunotifier.exe"))
                {
                    string path = (string)PCSpeedUp.Misc.RegistryHelper.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Rallarix Limited\\PC Speed Up", "ApplicationPath", null);
                    // Without an install path, nothing is written and no warning is logged.
                    if(!string.IsNullOrEmpty(path))
                    {
                        Logger.Instance.LogMessage("Re-adding PCSUNotifier.exe registry value: " + System.IO.Path.Combine(path, "PCSUNotifier.exe"), Logger.MessageType.Warning);
                        PCSpeedUp.Misc.RegistryHelper.SetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\Windows\\CurrentVersion\\Run", "PCSpeedUp", System.IO.Path.Combine(path, "PCSUNotifier.exe"), RegistryValueKind.String);
                    }
                }
            }
            catch (Exception exp)
            {
                Logger.Instance.LogException(exp);
            }
        }

        /// <summary>
        /// Only the exact text True counts; null or any other text gives false.
        /// </summary>
        public static bool IsMeasuringBoottime()
        {
            return (DB.GetSettingValue("MeasureBoottime") == bool.TrueString);
        }
    }
}
