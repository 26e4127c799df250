/*
 * Records every startup entry on the machine and clears pending actions on matching
 * boot-application records. Scan first loads the boot-application summaries from the database into
 * _bootApplications. It then walks the all-users and current-user startup folders for shortcuts,
 * and the registry keys listed in the database for named values. Each entry becomes a
 * StartupApplication (where it lives, what starts, which file it runs), and each is saved through
 * DB.SaveScanStartupApplication. Errors are caught and logged per folder, key or value, so one bad
 * entry does not stop the rest of the scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Misc = PCSpeedUp.Misc;
using System.IO;
using PCSpeedUp.Misc;
using PCSpeedUp.Database;

namespace PCSpeedUpFree
{
    /// <summary>
    /// One startup entry: where it was found, the raw entry, and the executable it resolves to.
    /// ApplicationDetails stays null when no file could be resolved or when details were skipped.
    /// </summary>
    public class StartupApplication
    {
        public LocationDetails LocationDetails { get; set; }
        public StartupDetails StartupDetails { get; set; }
        public ApplicationDetails ApplicationDetails { get; set; }
    }
    /// <summary>
    /// Same shape as StartupApplication, with ServiceDetails in place of StartupDetails.
    /// </summary>
    public class ServiceApplication
    {
        public LocationDetails LocationDetails { get; set; }
        public ServiceDetails ServiceDetails { get; set; }
        public ApplicationDetails ApplicationDetails { get; set; }
    }
    /// <summary>
    /// Callers here lower-case Path before lookup: a folder path for LocationType.File, a key name
    /// for LocationType.Registry. ID comes from DB.GetLocationID.
    /// </summary>
    public class LocationDetails
    {
        public long ID { get; set; }
        public string Path { get; set; }
        public LocationType Type { get; set; }
    }
    /// <summary>
    /// For shortcuts, ValueName is the .lnk file name, ValueData is target plus arguments, and
    /// ValueType is "Shortcut". For registry entries, ValueType is the registry value kind's name.
    /// </summary>
    public class StartupDetails
    {
        public long ID { get; set; }
        public string ValueName { get; set; }
        public string ValueData { get; set; }
        public string ValueType { get; set; }
    }
    public class ServiceDetails
    {
        public long ID { get; set; }
        public string SubKeyName { get; set; }
        public string ImagePath { get; set; }
        public int Type { get; set; }
        public int Start { get; set; }
    }
    /// <summary>
    /// Filled from the version resource, size and hash of the first candidate file that exists.
    /// </summary>
    public class ApplicationDetails
    {
        public long ID { get; set; }
        public string FileVersion { get; set; }
        public string FileDescription { get; set; }
        public long FileLength { get; set; }
        public string FileHash { get; set; }
        public string FilePath { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string CompanyName { get; set; }
        public string Language { get; set; }
    }

    public class StartupManagerHelper
    {
        /// <summary>
        /// Set at the start of Scan and read by both Check methods. Entries are changed in place,
        /// so a later match in the same scan sees the cleared Action.
        /// </summary>
        Misc.BootApplicationSummary[] _bootApplications;

        /// <summary>
        /// Returns true in every path; failures inside are logged rather than thrown.
        /// </summary>
        public bool Scan()
        {
            // Must run before the checks below, since both iterate this array.
            _bootApplications = DB.GetBootApplicationsSummary(false);
            #region Check Registry
            List<string> startupFolderPaths = new List<string>();
            // The all-users folder is added before the per-user one; an empty path from either
            // lookup is left out.
            string commonStartupFolderPath = Misc.Environment.GetFolderPath(Misc.Environment.SpecialFolder.CommonStartup);
            if (!string.IsNullOrEmpty(commonStartupFolderPath))
            {
                startupFolderPaths.Add(commonStartupFolderPath);
            }

            // and use startup folder for current user
            string startupFolderPath = Misc.Environment.GetFolderPath(Misc.Environment.SpecialFolder.Startup);
            if (!string.IsNullOrEmpty(startupFolderPath))
            {
                startupFolderPaths.Add(startupFolderPath);
            }
            CheckStartupFolders(startupFolderPaths.ToArray());

            // Registry locations are not fixed here; the database supplies the key names to scan.
            string[] registryKeyNames = DB.GetStartupLocations((int)LocationType.Registry);
            CheckRunOnceAndRunKeys(registryKeyNames);
            #endregion
            return true;
        }
        /// <summary>
        /// Registry entries have no shortcut description, so an empty one is passed on.
        /// </summary>
        private ApplicationDetails GetApplicationDetails(string path, bool sendDetails, bool isService)
        {
            return GetApplicationDetails(path, "", sendDetails, isService);
        }

        /// <summary>
        /// Returns null for an empty path or when no candidate file exists. If an exception is
        /// thrown after retVal is created, the partly filled object is still returned.
        /// </summary>
        private ApplicationDetails GetApplicationDetails(string path, string linkDescription, bool sendDetails, bool isService)
        {
            ApplicationDetails retVal = null;
            if (string.IsNullOrEmpty(path))
            {
                return retVal;
            }
            try
            {
                // Candidate paths derived from the raw entry are tried in order, and the first
                // that resolves to an existing file wins.
                string[] paths = FileHelper.GetPossiblePaths(path);
                for (int index = 0; index < paths.Length; index++)
                {
                    string fullFilePath = FileHelper.FileExists(paths[index]);
                    if (!string.IsNullOrEmpty(fullFilePath))
                    {
                        FileInformation fileInfo = new FileInformation(fullFilePath);
                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(fullFilePath);
                        retVal = new ApplicationDetails();
                        retVal.FilePath = fullFilePath;
                        retVal.FileVersion = versionInfo.FileVersion;
                        retVal.FileDescription = versionInfo.FileDescription;
                        if (!string.IsNullOrEmpty(linkDescription))
                        {
                            // The shortcut's description is appended on a new line inside
                            // LinkDescription tags, e.g. "Updater" then "<LinkDescription>Checks
                            // updates</LinkDescription>".
                            retVal.FileDescription = retVal.FileDescription + System.Environment.NewLine +
                            "<LinkDescription>" + linkDescription + "</LinkDescription>";
                        }
                        retVal.FileLength = fileInfo.Length;
                        retVal.FileHash = COMHelper.SysUtils.GetFileHash(fullFilePath);
                        retVal.ProductName = versionInfo.ProductName;
                        retVal.ProductVersion = versionInfo.ProductVersion;
                        retVal.CompanyName = versionInfo.CompanyName;
                        retVal.Language = versionInfo.Language;
                        // The database ID is resolved from the filled record and is needed below
                        // for GetSentApplicationID.
                        retVal.ID = DB.GetApplicationID(retVal);
                        if (sendDetails)
                        {
                            // Removing the matched candidate leaves the arguments. For example,
                            // "\"C:\\App\\a.exe\" /min" minus C:\App\a.exe gives "\"\" /min" after
                            // lower-casing. The loop strips the empty quote pair, leaving "/min",
                            // so "a.exe /min" is sent.
                            string commandLine = path.Replace(paths[index], "").ToLower();
                            // Loops because more than one empty quote pair can remain at the
                            // start.
                            while (commandLine.StartsWith(@""""""))
                            {
                                commandLine = commandLine.Substring(2).Trim();
                            }
                            DB.GetSentApplicationID(retVal.ID, fileInfo.Name.ToLower() + " " + commandLine.Trim(), isService);
                        }
                        // Stops at the first existing candidate, so later candidates are never
                        // examined.
                        break;
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // A missing file is only logged; other exceptions are also reported.
                Logger.Instance.LogException(ex);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Builds the entry for a .lnk file in a startup folder. Returns null if any step outside
        /// the backup fails, so the caller may save a null entry.
        /// </summary>
        private StartupApplication GetStartupApplication(string path)
        {
            StartupApplication result = new StartupApplication();
            try
            {
                LocationDetails ld = new LocationDetails();
                // The shortcut's directory, lower-cased, is the location.
                ld.Path = System.IO.Path.GetDirectoryName(path).ToLower();
                ld.Type = LocationType.File;
                ld.ID = DB.GetLocationID(ld);
                result.LocationDetails = ld;

                string strLinkPath = COMHelper.SysUtils.GetLinkPath(path);

                StartupDetails sd = new StartupDetails();
                sd.ValueName = System.IO.Path.GetFileName(path);
                sd.ValueData = strLinkPath + " " + COMHelper.SysUtils.GetLinkArguments(path);
                sd.ValueType = "Shortcut";
                sd.ID = DB.GetStartupID(sd);
                result.StartupDetails = sd;
                // A shortcut is backed up only when the database returned a valid ID (not -1).
                // App.lnk with ID 42 is copied to "App.lnk-42.lnk" in the restore-points folder.
                if (sd.ID != -1)
                {
                    // Backup shortcut in Restore Points to be able to restore it
                    try
                    {
                        // Rebuilt from the lower-cased directory and the original file name.
                        string originalFile = System.IO.Path.Combine(ld.Path, sd.ValueName);
                        string restoreFile = System.IO.Path.Combine(App.RestorePointsPath, sd.ValueName + "-" + sd.ID.ToString() + ".lnk");
                        // Overwrite is true, so a rescan replaces the earlier backup for the same
                        // ID.
                        FileHelper.FileCopy(originalFile, restoreFile, true);
                    }
                    catch (Exception ex)
                    {
                        // A failed backup is reported but does not discard the entry.
                        Logger.Instance.LogAndReportException(ex);
                    }
                }

                // Details come from the shortcut's target, not the .lnk itself; arguments are
                // sent, and the entry is not a service.
                result.ApplicationDetails = GetApplicationDetails(strLinkPath, COMHelper.SysUtils.GetLinkDescription(path), true, false);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException("ERROR: GetStartupApplication: " + path, ex);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Only top-level *.lnk files are scanned. The inner try lets a failure in one folder leave
        /// the other folder scanned.
        /// </summary>
        private void CheckStartupFolders(string[] folderNames)
        {
            try
            {
                foreach (string folderName in folderNames)
                {
                    try
                    {
                        if (Misc.Utils.DirectoryExists(folderName))
                        {
                            DirInfo di = new DirInfo(folderName);
                            IEnumerable<FileInformation> shortcutFiles = di.EnumerateFiles("*.lnk", System.IO.SearchOption.TopDirectoryOnly);
                            foreach (FileInformation fi in shortcutFiles)
                            {
                                DB.SaveScanStartupApplication(1, GetStartupApplication(fi.FullName));
                                #region Check Boot Applications
                                foreach (BootApplicationSummary bootApplication in _bootApplications)
                                {
                                    // Shortcuts match boot applications by file name only,
                                    // ignoring case. The first match ends the search.
                                    if (bootApplication.Type == "Shortcut" && fi.Name.ToLower() == bootApplication.Name.ToLower())
                                    {
                                        // Only entries with a real pending action are written
                                        // back; Null means there is nothing to clear.
                                        if (bootApplication.Action != BootApplicationSummary.ActionType.Null)
                                        {
                                            // The in-memory Action is cleared only when the
                                            // database update did not return -1, keeping memory
                                            // and database in step.
                                            if (DB.UpdateStartupAction(bootApplication.ID, BootApplicationSummary.ActionType.Null, bootApplication.UseDefaultAction) != -1)
                                            {
                                                bootApplication.Action = BootApplicationSummary.ActionType.Null;
                                            }
                                        }
                                        break;
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogAndReportException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }
        /// <summary>
        /// This overload always loads application details.
        /// </summary>
        private StartupApplication GetStartupApplication(string keyName, string valueName)
        {
            return GetStartupApplication(keyName, valueName, false);
        }

        /// <summary>
        /// Builds the entry for one registry value. If the value cannot be read, only
        /// LocationDetails is set, and StartupDetails and ApplicationDetails stay null.
        /// </summary>
        private StartupApplication GetStartupApplication(string keyName, string valueName, bool skipApplicationDetails)
        {
            StartupApplication result = new StartupApplication();
            try
            {
                #region Location
                LocationDetails ld = new LocationDetails();
                ld.Path = keyName.ToLower();
                ld.Type = LocationType.Registry;
                ld.ID = DB.GetLocationID(ld);
                result.LocationDetails = ld;
                #endregion

                StartupDetails sd = new StartupDetails();
                object valueData = null;
                Misc.RegistryValueKind valueKind = Misc.RegistryValueKind.Unknown;
                // Environment variables are left unexpanded, so values such as %ProgramFiles%
                // paths are stored and resolved as written.
                if (RegistryHelper.GetValueAndKind(keyName, valueName, Misc.RegistryValueOptions.DoNotExpandEnvironmentNames, out valueData, out valueKind))
                {
                    try
                    {
                        sd.ValueName = valueName;
                        sd.ValueData = Convert.ToString(valueData);
                        // Stores the kind's enum name, e.g. "String" or "ExpandString".
                        sd.ValueType = valueKind.ToString();
                        sd.ID = DB.GetStartupID(sd);
                        result.StartupDetails = sd;
                        if (!skipApplicationDetails)
                        {
                            // Receives the raw value string; the candidate-path lookup inside
                            // extracts the executable from it.
                            result.ApplicationDetails = GetApplicationDetails(sd.ValueData, true, false);
                        }
                        else
                        {
                            result.ApplicationDetails = null;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Instance.LogAndReportException("ERROR: kn=" + keyName + ",vn=" + valueName + ",sad=" + skipApplicationDetails.ToString() + ",vd=" + valueData.ToString() + ",vk=" + valueKind.ToString(), ex);
                    }
                }
            }
            catch (System.Exception ex)
            {
                string s = string.Format("Error GetStartupApplication(keyName=[{0}], valueName=[{1}], skipAppDetails=[{2}])", keyName, valueName, skipApplicationDetails);
                Logger.Instance.LogAndReportException(s, ex);
            }
            return result;
        }

        /// <summary>
        /// Each key gets its own try, so an unreadable key skips only its own values.
        /// </summary>
        private void CheckRunOnceAndRunKeys(string[] keyNames)
        {
            try
            {
                foreach (string keyName in keyNames)
                {
                    try
                    {
                        string[] valueNames = RegistryHelper.GetValueNames(keyName);
                        foreach (string valueName in valueNames)
                        {
                            string lowerValueName = valueName.ToLower();
                            // Values named pcspeedup, in any letter case, are neither saved nor
                            // matched.
                            if (lowerValueName != "pcspeedup")
                            {
                                // The value is read again for boot matching. That part has its own
                                // try, so a failure there is only logged and the next value still
                                // runs.
                                DB.SaveScanStartupApplication(1, GetStartupApplication(keyName, valueName));
                                #region Check Boot Applications
                                try
                                {
                                    object valueData = null;
                                    Misc.RegistryValueKind valueKind = Misc.RegistryValueKind.Unknown;
                                    if (RegistryHelper.GetValueAndKind(keyName, valueName, Misc.RegistryValueOptions.DoNotExpandEnvironmentNames, out valueData, out valueKind))
                                    {
                                        // Only string-type values take part in matching.
                                        if (valueKind == Misc.RegistryValueKind.String || valueKind == Misc.RegistryValueKind.ExpandString || valueKind == Misc.RegistryValueKind.MultiString)
                                        {
                                            if (!string.IsNullOrEmpty((string)valueData))
                                            {
                                                foreach (BootApplicationSummary bootApplication in _bootApplications)
                                                {
                                                    // A match needs the exact value name, the
                                                    // lower-cased key equal to the stored Path, and
                                                    // identical data. Path is compared as stored, so it
                                                    // must already be lower case to match.
                                                    if (valueName == bootApplication.Name && keyName.ToLower() == bootApplication.Path && valueData.ToString() == bootApplication.Value)
                                                    {
                                                        if (bootApplication.Action != BootApplicationSummary.ActionType.Null)
                                                        {
                                                            if (DB.UpdateStartupAction(bootApplication.ID, BootApplicationSummary.ActionType.Null, bootApplication.UseDefaultAction) != -1)
                                                            {
                                                                bootApplication.Action = BootApplicationSummary.ActionType.Null;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // Matching failures are logged but not reported, unlike errors
                                    // in the surrounding loop.
                                    Logger.Instance.LogException(ex);
                                }
                                #endregion
                            }
                        }
                    }
                    catch (IOException ex)
                    {
                        // if a registry location is not accessible a IOException is raised
                        // it is necessary to handle it in order to allow the scan process to continue
                        Logger.Instance.LogException(ex);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogAndReportException(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }
    }
}
