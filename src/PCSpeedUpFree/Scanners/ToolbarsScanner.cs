/*
 * Looks for the browser toolbars and extensions named in a database list by checking registry keys
 * and values, files and Firefox profile folders, and records every hit. Scan drives the run: it
 * sets the registry prefix for the OS architecture, then hands each listed entry to
 * CheckExtension, which picks a check by browser type. Every check funnels its hits through
 * AddDetectedToolbar, which fills the collection passed to the constructor and stores the hit in
 * the database. Entry locations may contain a "{0}" placeholder, filled with the prefix, and a ";"
 * separating a key path from a value name. Exceptions are logged and swallowed at each level, so
 * one failing entry does not stop the scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using PCSpeedUp.Misc;
using PCSpeedUp;
using PCSpeedUp.Database;

namespace PCSpeedUpFree.Scanners
{
    public class ToolbarsScanner : PCSpeedUp.Scanners.ScannerBase
    {
        /// <summary>
        /// Supplied by the caller and shared with it; each detection is appended here as it is
        /// found.
        /// </summary>
        private ObservableCollection<PCSpeedUp.BrowserExtensionProblem> _toolbarCollection;
        /// <summary>
        /// The list of entries to look for, reloaded from the database on each Scan.
        /// </summary>
        private ObservableCollection<PCSpeedUp.BrowserExtensionProblem> _blackToolbarCollection;

        private BackgroundWorker _worker;
        /// <summary>
        /// Used to report cancellation back to the background worker by setting Cancel.
        /// </summary>
        private DoWorkEventArgs _dwea;
        /// <summary>
        /// Either empty or "Wow6432Node\", substituted for "{0}" in every location before a
        /// registry lookup.
        /// </summary>
        private string bit64;
        string toolbarIEKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\{0}Microsoft\Internet Explorer\Toolbar";

        public ToolbarsScanner(BackgroundWorker worker, DoWorkEventArgs dwea, ObservableCollection<BrowserExtensionProblem> collection)
        {
            _worker = worker;
            _dwea = dwea;
            _toolbarCollection = collection;
        }

        /// <summary>
        /// Returns false only when cancellation is pending before the scan starts, or on an
        /// exception; if cancellation arrives mid-loop, each CheckExtension returns early, but the
        /// loop still finishes and Scan returns true.
        /// </summary>
        public bool Scan()
        {
            try
            {
                if (_worker.CancellationPending)
                {
                    _dwea.Cancel = true;
                    return false;
                }

                // Must run before the loop, because every registry path built in CheckExtension
                // depends on the prefix it sets.
                CheckArchitecture();

                _blackToolbarCollection = DB.GetToolbarList();
                int totalQueriesCount = _blackToolbarCollection.Count;
                int currentQueryCount = 0;
                foreach (BrowserExtensionProblem toolbar in _blackToolbarCollection)
                {
                    CheckExtension(toolbar.Location, toolbar.TypeOfBrowser, toolbar.Name);
                    // Integer percentage, so the 3rd of 8 entries reports 300 / 8 = 37; an empty
                    // list never enters the loop, so there is no division by zero.
                    _worker.ReportProgress((++currentQueryCount * 100) / totalQueriesCount);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Function that check if Os architecture is 64 or 32 bits.
        /// </summary>
        private void CheckArchitecture()
        {
            try
            {
                object val = RegistryHelper.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager\Environment", "PROCESSOR_ARCHITECTURE");
                // A value containing "x86" means no redirection prefix; any other value, such as
                // "AMD64", selects the Wow6432Node prefix. A null value throws on ToString and
                // ends up in the catch, which also leaves the prefix empty.
                if (val.ToString().Contains("x86"))
                {
                    bit64 = string.Empty;
                }
                else
                {
                    bit64 = @"Wow6432Node\";
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
                bit64 = string.Empty;
            }
        }

        /// <summary>
        /// Appends zero or more detections for one entry, choosing the lookup by browser type; a
        /// pending cancellation skips the entry.
        /// </summary>
        private void CheckExtension(string location, BrowserType browserType, string toolbarName)
        {
            try
            {
                if (_worker.CancellationPending)
                {
                    _dwea.Cancel = true;
                    return;
                }
                object value;
                switch (browserType)
                {
                    case BrowserType.Chrome:
                        // The key and its values are only reported when the key has a "path"
                        // value; the file that path names is reported only if it exists.
                        value = RegistryHelper.GetValue(location.Replace("{0}", bit64), @"path", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        if (value != null)
                        {
                            if (Utils.FileExists(value.ToString()))
                            {
                                AddDetectedToolbar(value.ToString(), BrowserType.Chrome, toolbarName, ExtensionType.FILE);
                            }

                            string[] valueNames = RegistryHelper.GetValueNames(location.Replace("{0}", bit64));
                            foreach (string valueName in valueNames)
                            {
                                // Each value under the key is recorded as "key;valueName", the
                                // form AddDetectedToolbar splits back into KeyName and ValueName.
                                AddDetectedToolbar(string.Format("{0};{1}", location.Replace("{0}", bit64), valueName), BrowserType.Chrome, toolbarName, ExtensionType.REGISTRY);
                            }
                            AddDetectedToolbar(location.Replace("{0}", bit64), BrowserType.Chrome, toolbarName, ExtensionType.REGISTRY);
                        }
                        break;
                    case BrowserType.Firefox:
                        string[] keyValue = location.Replace("{0}", bit64).Split(';');
                        // A "key;value" location is a registry value to test; anything else is
                        // treated as an extension name to look for under the Firefox profiles.
                        if (keyValue.Length == 2)
                        {
                            value = RegistryHelper.GetValue(keyValue[0], keyValue[1], null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                            if (value != null)
                            {
                                AddDetectedToolbar(string.Format("{0};{1}", keyValue[0], keyValue[1]), BrowserType.Firefox, toolbarName, ExtensionType.REGISTRY);
                            }
                        }
                        else
                        {
                            DetectFirefoxExtensionPath(keyValue[0], toolbarName);
                        }
                        break;
                    case BrowserType.IE:
                        // A location without ";" names a whole key; its values and the key itself
                        // are reported.
                        if (!location.Contains(";"))
                        {
                            string[] valueNames = RegistryHelper.GetValueNames(location.Replace("{0}", bit64));
                            if (valueNames.Length > 0)
                            {
                                foreach (string valueName in valueNames)
                                {
                                    // Skips the empty name that stands for the key's default
                                    // value.
                                    if (!string.IsNullOrEmpty(valueName))
                                    {
                                        AddDetectedToolbar(string.Format("{0};{1}", location.Replace("{0}", bit64), valueName), BrowserType.IE, toolbarName, ExtensionType.REGISTRY);
                                    }
                                }
                                AddDetectedToolbar(location.Replace("{0}", bit64), BrowserType.IE, toolbarName, ExtensionType.REGISTRY);
                            }
                            else
                            {
                                // When the prefixed key has no values on a 64-bit system, the same
                                // key is retried without the Wow6432Node prefix.
                                if (!string.IsNullOrEmpty(bit64))
                                {
                                    valueNames = RegistryHelper.GetValueNames(location.Replace("{0}", string.Empty));
                                    if (valueNames.Length > 0)
                                    {
                                        foreach (string valueName in valueNames)
                                        {
                                            AddDetectedToolbar(string.Format("{0};{1}", location.Replace("{0}", string.Empty), valueName), BrowserType.IE, toolbarName, ExtensionType.REGISTRY);
                                        }
                                        AddDetectedToolbar(location.Replace("{0}", string.Empty), BrowserType.IE, toolbarName, ExtensionType.REGISTRY);
                                    }
                                }
                            }

                            string baseKeyName;
                            string subKeyPath;
                            string subKeyName;
                            // The last segment of the key is then looked up as a value name under
                            // the IE Toolbar key, so a location ending in "\Foo" checks for a
                            // value "Foo" there.
                            RegistryHelper.SplitKey(location.Replace("{0}", bit64), out baseKeyName, out subKeyPath, out subKeyName);
                            value = RegistryHelper.GetValue(toolbarIEKey.Replace("{0}", bit64), subKeyName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                            if (value != null)
                            {
                                AddDetectedToolbar(string.Format("{0};{1}", toolbarIEKey.Replace("{0}", bit64), subKeyName), BrowserType.IE, toolbarName, ExtensionType.REGISTRY);
                            }
                        }
                        else
                        {
                            // Only the key part gets the prefix; the value name after ";" is used
                            // as written.
                            string[] split = location.Split(';');
                            if (split.Length == 2)
                            {
                                value = RegistryHelper.GetValue(split[0].Replace("{0}", bit64), split[1], null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                                if (value != null)
                                {
                                    AddDetectedToolbar(string.Format("{0};{1}", split[0].Replace("{0}", bit64), split[1]), BrowserType.IE, toolbarName, ExtensionType.REGISTRY);
                                }
                            }
                        }
                        break;
                    case BrowserType.None:
                        //Chequiar si es el Uninstall
                        value = RegistryHelper.GetValue(location.Replace("{0}", bit64), @"QuietUninstallString", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        if (value != null)
                        {
                            AddDetectedToolbar(value.ToString(), BrowserType.IE, toolbarName, ExtensionType.UNINSTALLER);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(bit64))
                            {
                                value = RegistryHelper.GetValue(location.Replace("{0}", string.Empty), @"QuietUninstallString", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                                if (value != null)
                                {
                                    AddDetectedToolbar(value.ToString(), BrowserType.IE, toolbarName, ExtensionType.UNINSTALLER);
                                }
                                else
                                {
                                    GetUninstallString(location, toolbarName, value);
                                }
                            }
                            else
                            {
                                GetUninstallString(location, toolbarName, value);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }
        }

        /// <summary>
        /// The incoming valueData is overwritten before it is read. The method tries
        /// UninstallString under the prefixed key first, then under the unprefixed key when the
        /// prefix is set.
        /// </summary>
        private void GetUninstallString(string location, string toolbarName, object valueData)
        {
            try
            {
                valueData = RegistryHelper.GetValue(location.Replace("{0}", bit64), @"UninstallString", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                if (valueData != null)
                {
                    AddDetectedToolbar(valueData.ToString(), BrowserType.IE, toolbarName, ExtensionType.UNINSTALLER);
                }
                else
                {
                    if (!string.IsNullOrEmpty(bit64))
                    {
                        valueData = RegistryHelper.GetValue(location.Replace("{0}", string.Empty), @"UninstallString", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                        if (valueData != null)
                        {
                            AddDetectedToolbar(valueData.ToString(), BrowserType.IE, toolbarName, ExtensionType.UNINSTALLER);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }
        }

        /// <summary>
        /// Wraps one hit as a problem in the SCAN state and adds it both to the shared collection
        /// and to the database.
        /// </summary>
        private void AddDetectedToolbar(string value, BrowserType browserType, string name, ExtensionType extType)
        {
            try
            {
                BrowserExtensionProblem be = new BrowserExtensionProblem()
                {
                    Location = value,
                    TypeOfBrowser = browserType,
                    Name = name,
                    ExtensionType = extType,
                    ExtensionStatus = Status.SCAN,
                };
                // Entries whose names contain either of these two strings are found but start
                // unselected.
                be.IsSelected = !name.Contains("AVG Security") && !name.Contains("McAfee SiteAdvisor");

                if (extType == ExtensionType.REGISTRY)
                {
                    // For example, "HKEY_LOCAL_MACHINE\SOFTWARE\X;Y" gives KeyName
                    // "HKEY_LOCAL_MACHINE\SOFTWARE\X" and ValueName "Y"; a location with no ";"
                    // sets only KeyName.
                    string[] values = be.Location.Split(';');
                    if (values.Length == 2)
                    {
                        be.KeyName = values[0];
                        be.ValueName = values[1];
                    }
                    else
                    {
                        be.KeyName = values[0];
                    }
                }
                _toolbarCollection.Add(be);
                DB.AddDetectedToolbar(be);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }
        }

        /// <summary>
        /// Checks every top-level profile folder for extensions\extensionName, either as a folder
        /// or as a single file.
        /// </summary>
        private void DetectFirefoxExtensionPath(string extensionName, string toolbarName)
        {
            try
            {
                string ApplicationDataPath = PCSpeedUp.Misc.Environment.GetFolderPath(PCSpeedUp.Misc.Environment.SpecialFolder.ApplicationData);
                string ProfilesPath = System.IO.Path.Combine(ApplicationDataPath, @"Mozilla\Firefox\Profiles");

                // Skips the search when the application data folder could not be resolved.
                if (!string.IsNullOrEmpty(ApplicationDataPath) && !string.IsNullOrEmpty(ProfilesPath))
                {
                    DirInfo info = new DirInfo(ProfilesPath);
                    if (Utils.DirectoryExists(info.FullName))
                    {
                        IEnumerable<DirInfo> profileFolders = info.EnumerateDirectories("*", SearchOption.TopDirectoryOnly);
                        foreach (DirInfo dir in profileFolders)
                        {
                            string path = System.IO.Path.Combine(dir.FullName, string.Format(@"extensions\{0}", extensionName));

                            if (Utils.DirectoryExists(path))
                            {
                                // The folder itself, its direct files, every nested folder at any
                                // depth and each nested folder's direct files are all reported.
                                // Each file in the tree is listed once, because each folder only
                                // lists its own top-level files.
                                AddDetectedToolbar(path, BrowserType.Firefox, toolbarName, ExtensionType.FOLDER);
                                DirInfo folderInfo = new DirInfo(path);
                                IList<FileInformation> files = folderInfo.EnumerateFiles("*", SearchOption.TopDirectoryOnly);
                                foreach (FileInformation file in files)
                                {
                                    AddDetectedToolbar(file.FullName, BrowserType.Firefox, toolbarName, ExtensionType.FILE);
                                }
                                IEnumerable<DirInfo> nestedFolders = folderInfo.EnumerateDirectories("*", SearchOption.AllDirectories);
                                // The nested folders come from a recursive enumeration, so this
                                // loop covers every level below the extension folder.
                                if (Utils.Count(nestedFolders) != 0)
                                {
                                    foreach (DirInfo nestedFolder in nestedFolders)
                                    {
                                        if (Utils.DirectoryExists(nestedFolder.FullName))
                                        {
                                            AddDetectedToolbar(nestedFolder.FullName, BrowserType.Firefox, toolbarName, ExtensionType.FOLDER);
                                            DirInfo nestedFolderInfo = new DirInfo(nestedFolder.FullName);
                                            IList<FileInformation> filesInFolder = nestedFolderInfo.EnumerateFiles("*", SearchOption.TopDirectoryOnly);
                                            foreach (FileInformation file in filesInFolder)
                                            {
                                                AddDetectedToolbar(file.FullName, BrowserType.Firefox, toolbarName, ExtensionType.FILE);
                                            }
                                        }
                                    }
                                }
                            }
                            else if (Utils.FileExists(path))
                            {
                                AddDetectedToolbar(path, BrowserType.Firefox, toolbarName, ExtensionType.FILE);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }
        }
    }
}
