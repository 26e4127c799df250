/*
 * Applies the user's selected fixes on a BackgroundWorker, reporting percentage progress through
 * it after each item. Registry problems are sent by action type to RegistryHelper and, on success,
 * stored in the database under "RESTORE" so ProblemsRestorer can later undo them. Browser
 * extension problems go through three passes: selected uninstaller entries are run as processes,
 * leftover files, folders and registry entries sharing each uninstaller's name are removed, and
 * then the same removal runs for every selected non-uninstaller entry. Failures inside an item are
 * mostly logged and written to its Status rather than ending the run.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using PCSpeedUp.Database;
using PCSpeedUp;
using PCSpeedUp.Misc;
using PCSpeedUpFree.Resources;

namespace PCSpeedUp
{
    public class ProblemsFixer
    {
        private BackgroundWorker _worker;
        private DoWorkEventArgs _dwea;
        
        /// <summary>
        /// The worker must have WorkerReportsProgress enabled, because
        /// BackgroundWorker.ReportProgress throws otherwise, and every loop below reports progress
        /// in a finally block.
        /// </summary>
        public ProblemsFixer(BackgroundWorker worker, DoWorkEventArgs dwea)
        {
            _worker = worker;
            _dwea = dwea;
        }

        /// <summary>
        /// Only selected items are acted on, but every item advances the progress bar, so the bar
        /// reaches 100 once the whole collection has been walked.
        /// </summary>
        public void FixProblems<TProblem>(ObservableCollection<TProblem> collection) where TProblem : IProblem
        {
            try
            {
                // An empty collection never enters the loop, so the division by maxValue below is
                // never reached with zero.
                int maxValue = collection.Count;
                int i = 0;

                foreach (TProblem problem in collection)
                {
                    IProblem currentProblem = problem;

                    try
                    {
                        if (currentProblem.IsSelected)
                        {
                            // Each selected item is cast to RegistryProblem; an item of another
                            // type throws here, is logged by the inner catch, and the loop moves
                            // on.
                            FixRegistryProblem((RegistryProblem)currentProblem);
                        }
                    }
                    catch (Exception ex) { Logger.Instance.LogException(ex); }
                    finally
                    {
                        // Integer percentage after each item, e.g. with 4 items the third report
                        // is 3 * 100 / 4 = 75.
                        _worker.ReportProgress(++i * 100 / maxValue);
                    }
                }
            }
            catch (Exception ex) { Logger.Instance.LogAndReportException(ex); }
        }

        /// <summary>
        /// The three passes share one progress counter i, which is divided by the full collection
        /// count.
        /// </summary>
        public void FixProblems(ObservableCollection<BrowserExtensionProblem> collection)
        {
            try
            {
                int maxValue = collection.Count;
                int i = 0;

                Browser browser = new Browser();
                // Running state is sampled once at the start. An extension whose browser was
                // running then is skipped in every pass, even if the browser closes later.
                bool areFirefoxProcessesTerminated = !browser.IsFirefoxRunning;
                bool areChromeProcessesTerminated = !browser.IsChromeRunning;
                bool areIEProcessesTerminated = !browser.IsInternetExplorerRunning;

                // Only selected uninstaller entries are run in this first pass; files, folders and
                // registry entries are left for the later passes.
                foreach (BrowserExtensionProblem ext in
                    from ext in collection
                    where ext.IsSelected && ext.ExtensionType == ExtensionType.UNINSTALLER
                    orderby ext.ExtensionType
                    select ext)
                {
                    try
                    {
                        // Only the three listed browser types can pass this gate; entries for any
                        // other browser type are never acted on.
                        if ((ext.TypeOfBrowser == BrowserType.Firefox && areFirefoxProcessesTerminated) ||
                            (ext.TypeOfBrowser == BrowserType.Chrome && areChromeProcessesTerminated) ||
                            (ext.TypeOfBrowser == BrowserType.IE && areIEProcessesTerminated))
                        {
                            if (ext.ExtensionType == ExtensionType.UNINSTALLER)
                            {
                                if (!string.IsNullOrEmpty(ext.Location))
                                {
                                    // These two command lines are never run, and no Status is set
                                    // for them. The continue still goes through finally, so they
                                    // still count toward progress.
                                    if (ext.Location.ToLower().Contains(@"incredibar_install.exe  -install_type_override 6") || ext.Location.ToLower().Contains("alotuninst.exe"))
                                        continue;

                                    Process p = new Process();
                                    p.StartInfo.FileName = "";
                                    // The whole uninstall command line is passed as Arguments. For
                                    // msiexec, /qn is appended so the uninstall runs quietly with
                                    // no user interface.
                                    if (ext.Location.ToLower().Contains("msiexec.exe"))
                                    {
                                        p.StartInfo.Arguments = ext.Location + " /qn";
                                    }
                                    else if (ext.Location.ToLower().Contains("babylontoolbar") && ext.Location.ToLower().Contains("uninstall.exe"))
                                    {
                                        // This uninstaller gets /S appended; any other command
                                        // line is passed unchanged.
                                        p.StartInfo.Arguments = ext.Location + " /S";
                                    }
                                    else
                                    {
                                        p.StartInfo.Arguments = ext.Location;  
                                    }
                                    p.StartInfo.CreateNoWindow = true;
                                    p.StartInfo.UseShellExecute = true;
                                    p.StartInfo.RedirectStandardOutput = true;

                                    p.Start(1000);

                                    // Polls up to 180 times at one-second intervals, about three
                                    // minutes. During the wait the bar shows the elapsed fraction,
                                    // e.g. count 90 gives 90 * 100 / 180 = 50.
                                    for (int count = 0; count < 180; ++count)
                                    {
                                        if (p.HasExited)
                                            break;

                                        _worker.ReportProgress(count * 100 / 180);
                                        System.Threading.Thread.Sleep(1000);
                                    }

                                    // A process still running after the wait is terminated and the
                                    // entry is marked Failed.
                                    if (!p.HasExited)
                                    {
                                        p.Terminate();
                                        ext.Status = StringLangs.Failed;

                                        Logger.Instance.LogMessage("ToolbarUninstallTerminated: " + ext.Location, PCSpeedUp.Misc.Logger.MessageType.Info);
                                    }
                                    else
                                    {
                                        // Any exit within the wait counts as Fixed; no exit code
                                        // is checked.
                                        ext.Status = StringLangs.Fixed;                                     
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex) { Logger.Instance.LogException(ex); }
                    finally
                    {
                        _worker.ReportProgress(++i * 100 / maxValue);
                    }
                }

                // Same selection as the first pass, taken into a list so that each uninstaller's
                // leftovers can be looked up by name.
                var toolbars = (from ext in collection
                                where ext.IsSelected && ext.ExtensionType == ExtensionType.UNINSTALLER
                                orderby ext.ExtensionType
                                select ext).ToList();

                foreach (var toolbarExt in toolbars)
                {
                    // Gathers the non-uninstaller entries that share the uninstaller's Name and
                    // groups them by ExtensionType in enum order. Within each type the longest
                    // Location comes first, so a path like C:\a\b\f.dll is handled before C:\a\b.
                    // Items in this pass do not advance progress.
                    foreach (BrowserExtensionProblem tool in
                    (from ext in collection
                     where ext.Name == toolbarExt.Name && ext.ExtensionType != ExtensionType.UNINSTALLER
                     group ext by ext.ExtensionType into x
                     orderby x.Key
                     select x).SelectMany(x => from y in x orderby y.Location.Length descending select y))
                    {
                        if ((tool.TypeOfBrowser == BrowserType.Firefox && areFirefoxProcessesTerminated) ||
                            (tool.TypeOfBrowser == BrowserType.Chrome && areChromeProcessesTerminated) ||
                            (tool.TypeOfBrowser == BrowserType.IE && areIEProcessesTerminated))
                        {
                            switch (tool.ExtensionType)
                            {
                                // A file that is already gone is marked Fixed without any delete
                                // attempt.
                                case ExtensionType.FILE:
                                    if (Utils.FileExists(tool.Location))
                                        DeleteExtensionFile(tool);
                                    else
                                        tool.Status = StringLangs.Fixed;
                                    break;
                                case ExtensionType.FOLDER:
                                    if (Utils.DirectoryExists(tool.Location))
                                        DeleteExtensionFile(tool);
                                    else
                                        tool.Status = StringLangs.Fixed;
                                    break;
                                // ValueName takes precedence over KeyName. If both are empty,
                                // Status is left unchanged.
                                case ExtensionType.REGISTRY:
                                    if (!string.IsNullOrEmpty(tool.ValueName))
                                        tool.Status = RegistryHelper.DeleteToolbarValueName(tool);
                                    else if (!string.IsNullOrEmpty(tool.KeyName))
                                        tool.Status = RegistryHelper.DeleteToolbarRegistryKey(tool);
                                    break;
                            }
                        }
                    }
                }

                // Third pass: selected non-uninstaller entries, deduplicated with
                // BrowserExtensionComparer. Each kept entry then stands for every entry with its
                // Name.
                List<BrowserExtensionProblem> problems = (from ext in collection.Distinct(new BrowserExtensionComparer())
                                                          where ext.IsSelected && ext.ExtensionType != ExtensionType.UNINSTALLER
                                                          select ext).ToList();
                if (problems.Count > 0)
                {
                    foreach (BrowserExtensionProblem problemWithoutUninstaller in problems)
                    {
                        try
                        {
                            // Related entries are matched by Name alone, so unselected entries
                            // with the same name are removed too. Same-name uninstaller entries
                            // fall through the switch with no case.
                            foreach (BrowserExtensionProblem ext in
                                (from ext in collection
                                 where ext.Name == problemWithoutUninstaller.Name
                                 group ext by ext.ExtensionType into x
                                 orderby x.Key
                                 select x).SelectMany(x => from y in x orderby y.Location.Length descending select y))
                            {
                                if ((ext.TypeOfBrowser == BrowserType.Firefox && areFirefoxProcessesTerminated) ||
                                    (ext.TypeOfBrowser == BrowserType.Chrome && areChromeProcessesTerminated) ||
                                    (ext.TypeOfBrowser == BrowserType.IE && areIEProcessesTerminated))
                                {
                                    switch (ext.ExtensionType)
                                    {
                                        case ExtensionType.FILE:
                                            if (Utils.FileExists(ext.Location))
                                                DeleteExtensionFile(ext);
                                            else
                                                ext.Status = StringLangs.Fixed;
                                            break;
                                        case ExtensionType.FOLDER:
                                            if (Utils.DirectoryExists(ext.Location))
                                                DeleteExtensionFile(ext);
                                            else
                                                ext.Status = StringLangs.Fixed;
                                            break;
                                        case ExtensionType.REGISTRY:
                                            if (!string.IsNullOrEmpty(ext.ValueName))
                                                ext.Status = RegistryHelper.DeleteToolbarValueName(ext);
                                            else if (!string.IsNullOrEmpty(ext.KeyName))
                                                ext.Status = RegistryHelper.DeleteToolbarRegistryKey(ext);
                                            break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex) { Logger.Instance.LogAndReportException(ex); }
                        finally
                        {
                            // Progress advances once per deduplicated entry, not once per related
                            // file or key removed.
                            _worker.ReportProgress(++i * 100 / maxValue);
                        }
                    }
                }
            }
            catch (Exception ex) { Logger.Instance.LogAndReportException(ex); }
        }

        /// <summary>
        /// Tries a local delete first; a zero result (failed) falls back to the service call, whose
        /// first four bytes give the result code, zero meaning success.
        /// </summary>
        private void DeleteExtensionFile(BrowserExtensionProblem problem)
        {
            try
            {
                if (COMHelper.SysUtils.DirectoryOrFileDelete(problem.Location) == 0)
                {
                    byte[] buffer;
                    if (!PCSpeedUpSvcProxy.Instance.Execute("IOHelper.Delete", out buffer, problem.Location))
                        throw new Exception("ERROR: IOHelper.Delete: Execute()");
                    // Reads the first four bytes in machine byte order. A buffer shorter than four
                    // bytes throws, which the catch below turns into Failed.
                    int result = BitConverter.ToInt32(buffer, 0);

                    if (result == 0)
                        problem.Status = StringLangs.Fixed;
                    else
                        problem.Status = StringLangs.Failed;
                }
                else
                    problem.Status = StringLangs.Fixed;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
                problem.Status = StringLangs.Failed;
            }
        }

        /// <summary>
        /// Status is set to Fixed only if the RegistryHelper call returns without throwing. A
        /// failed item is marked Failed and is not recorded for restore.
        /// </summary>
        private void FixRegistryProblem(RegistryProblem problem)
        {
            try
            {
                switch (problem.Action)
                {
                    case RegistryProblem.ActionType.DeleteValue:
                        RegistryHelper.DeleteValue(problem);
                        break;
                    case RegistryProblem.ActionType.ChangeValue:
                        RegistryHelper.ChangeValue(problem);
                        break;
                    case RegistryProblem.ActionType.CreateValue:
                        RegistryHelper.CreateValue(problem);
                        break;
                    case RegistryProblem.ActionType.DeleteKey:
                        RegistryHelper.DeleteKey(problem);
                        break;
                    default:
                        break;
                }

                // An action outside the four listed cases changes nothing, yet still reaches this
                // line and is marked Fixed and recorded.
                problem.Status = StringLangs.Fixed;

                // Service entries have their Description replaced before they are stored, so the
                // stored record carries "SERVICE" rather than the original text.
                if (problem.Category == "SERVICE")
                    problem.Description = "SERVICE";

                // Stores the applied change under "RESTORE". ProblemsRestorer reads this record to
                // undo the change and deletes it once it has done so.
                DB.AddRegistryProblem("RESTORE", problem);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
                problem.Status = StringLangs.Failed;
            }
        }
    }
}
