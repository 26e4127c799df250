/*
 * Runs a manager view for startup applications. On construction a background worker runs a scan,
 * then Load on the UI thread reads the database, filters the entries and fills the list, boot
 * times and dashboard. Selecting an entry fills the detail pane and turns its three-character hint
 * string into the visual states the answer buttons switch to. Apply writes the chosen action to
 * the database first, then moves shortcut files to or from a backup folder or deletes or rewrites
 * registry values, and writes the old action back if that step throws. Each applied change adjusts
 * a running total that UpdateViewStatistics adds to the last boot's idle uptime to show a
 * projected figure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSpeedUp.Database;
using PCSpeedUp.Misc;
using PCSpeedUpFree.Resources;
using PCSpeedUpFree.LogStartupApplicationsServices;
using System.ServiceModel;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Linq;
using System.IO;
using Microsoft.Expression.Drawing.Core;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PCSpeedUpFree
{
    public partial class StartupManagerControl : UserControl
    {
        /// <summary>
        /// Holds the entries shown in the list after UpdateBootApplications has filtered them.
        /// UpdateViewStatistics counts over this array, so Load must set it before any statistics
        /// update.
        /// </summary>
        BootApplicationSummary[] _bootApplications;
        /// <summary>
        /// Holds fallback descriptions keyed by entry ID, used when an entry has no Description of
        /// its own. Any entry may have no key here.
        /// </summary>
        Dictionary<long, string> _descriptions;

        DispatcherTimer _timer;

        /// <summary>
        /// Holds the most recent boot record from the database. Null means there is no boot data
        /// yet, which switches the view to a restart prompt and hides projected times.
        /// </summary>
        BootDetails _lastBoot;
        /// <summary>
        /// Holds the boot before _lastBoot, filled through the out parameter of GetLastBootDetails.
        /// It is shown in brackets as the earlier figure while no change has been applied.
        /// </summary>
        BootDetails _preLastBoot;

        /// <summary>
        /// Net startup-time change from actions applied since the last Load. Pausing or delaying a
        /// running entry subtracts its StartupTime, and re-enabling one adds it back.
        /// </summary>
        double _totalStartupTimeChange = 0.0f;

        /// <summary>
        /// Visual state names that the Yes, No and I-don't-know buttons switch to. Each stays "Off"
        /// unless the selected entry carries a valid hint string.
        /// </summary>
        private string _yesHint = "Off";
        private string _noHint = "Off";
        private string _idontknowHint = "Off";

        public StartupManagerControl()
        {
            InitializeComponent();

            try
            {
                // The scan itself runs on a worker thread, so this catch only sees failures while
                // starting it.
                StartScanWorker();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }

            // One-shot timer: ApplyBtn_Click starts it when it changes the button text, and the
            // first tick stops it and restores the Apply label one second later.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1.0f);
            _timer.Tick += new EventHandler(RestoreApplyButton);
        }


        /// <summary>
        /// Each StartScanWorker call creates a new worker, and the field keeps only the latest one.
        /// </summary>
        BackgroundWorker scanWorker;
        public void StartScanWorker()
        {
            // The busy state and animation stay visible until scanWorker_RunWorkerCompleted hides
            // them.
            VisualStateManager.GoToState(this, "showBusy", true);
            BusyIndicatorAnim.Begin();

            scanWorker = new BackgroundWorker();
            scanWorker.WorkerReportsProgress = false;
            scanWorker.WorkerSupportsCancellation = false;
            scanWorker.DoWork += new DoWorkEventHandler(scanWorker_DoWork);
            scanWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(scanWorker_RunWorkerCompleted);

            if (!scanWorker.IsBusy)
            {
                scanWorker.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Runs on the worker thread. Load is queued onto the UI dispatcher because it touches
        /// controls. Exceptions are logged here, so they do not reach RunWorkerCompleted as
        /// e.Error.
        /// </summary>
        private void scanWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            StartupManagerHelper startupManagerHelper;
            try
            {
                startupManagerHelper = new StartupManagerHelper();
                startupManagerHelper.Scan();

                // BeginInvoke queues Load and returns at once, without waiting for it to finish.
                this.Dispatcher.BeginInvoke(() =>
                    {
                        Load();
                    });
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }
        /// <summary>
        /// Runs when DoWork returns. The finally block hides the busy state, the animation and the
        /// loading grid whether or not an error was reported.
        /// </summary>
        private void scanWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    Logger.Instance.LogAndReportException(e.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
            finally
            {
                VisualStateManager.GoToState(this, "hide", true);

                BusyIndicatorAnim.Stop();
                this.grdLoadStartup.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        

        /// <summary>
        /// Tick handler of _timer. Stopping the timer first makes it fire only once per Start.
        /// </summary>
        private void RestoreApplyButton(object sender, EventArgs e)
        {
            _timer.Stop();
            ApplyBtn.Content = StringLangs.Apply;
        }

        /// <summary>
        /// Each answer button moves the view to the state the last selection stored for that
        /// answer; "Off" shows no recommendation.
        /// </summary>
        private void YesRadioBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utils.logUserEvent("StartupManager.Yes");
                VisualStateManager.GoToState(this, _yesHint, true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void NoRadioBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utils.logUserEvent("StartupManager.No");
                VisualStateManager.GoToState(this, _noHint, true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void UnknowRadioBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Utils.logUserEvent("StartupManager.IDontKnow");
                VisualStateManager.GoToState(this, _idontknowHint, true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }


        /// <summary>
        /// Fills the detail pane for the newly selected entry and prepares the answer hints. When
        /// the selection is cleared, e.AddedItems is empty and nothing changes.
        /// </summary>
        private void lvStartupApplications_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e != null && e.AddedItems.Count > 0)
            {
                BootApplicationSummary selectedItem = (BootApplicationSummary)e.AddedItems[0];
                tbApplicationName.Text = selectedItem.Name;

                Utils.logUserEvent("StartupManager.SelectionChanged", selectedItem.Name);

                if (!string.IsNullOrEmpty(selectedItem.Value))
                {
                    // On Windows XP the path text keeps its natural width, capped at 293.
                    // Elsewhere it gets a fixed width of 313 with word-ellipsis trimming. In both
                    // cases the tooltip carries the full path.
                    if (App.winVersion == App.WindowsVersion.WindowsXp)
                    {
                        tbApplicationPath.Text = selectedItem.Value;

                        if (tbApplicationPath.ActualWidth > 293.0)
                        {
                            tbApplicationPath.Width = 293.0;
                        }
                    }
                    else
                    {
                        tbApplicationPath.Width = 313.0;
                        tbApplicationPath.Text = selectedItem.Value;
                        tbApplicationPath.TextTrimming = TextTrimming.WordEllipsis;
                        tbApplicationPath.TextWrapping = TextWrapping.Wrap;
                    }
                    ToolTipService.SetToolTip(tbApplicationPath, tbApplicationPath.Text);
                }

                tbApplicationStatus.Text = selectedItem.ActionString;
                tbApplicationStatus.Foreground = selectedItem.ActionBrush;



                // An average of -1 means no measurement and prints as "???". Other values print
                // with at most two decimals, so 3.14159 prints as "3.14" and 2.0 as "2".
                tbProcessStats.Text = StringLangs.ProcessStats
                                     .Replace("{CPU}", (selectedItem.AverageTotalProcessorTime == -1.0f ? "???" : selectedItem.AverageTotalProcessorTime.ToString("0.##")))
                                     .Replace("{PEAKMEMORY}", (selectedItem.AveragePeakVirtualMemory == -1.0f ? "???" : selectedItem.AveragePeakVirtualMemory.ToString("0.##")))
                                     .Replace("{IO}", (selectedItem.AverageTotalTransferCount == -1.0f ? "???" : selectedItem.AverageTotalTransferCount.ToString("0.##")));

                string desc;
                // TryGetValue leaves desc null when the ID has no entry, and the next check turns
                // that into an empty string.
                _descriptions.TryGetValue(selectedItem.ID, out desc);
                if (string.IsNullOrEmpty(desc))
                {
                    desc = "";
                }

                // Clearing all three before the switch below leaves none checked when Action is
                // Null or matches no case.
                RunRadioBtn.IsChecked = false;
                PauseRadioBtn.IsChecked = false;
                DelayRadioBtn.IsChecked = false;

                // Reset so a previous entry's hints never carry over to this one.
                _yesHint = "Off";
                _noHint = "Off";
                _idontknowHint = "Off";
                // For an entry with a question, the answers panel replaces the description text.
                if (!string.IsNullOrEmpty(selectedItem.Question))
                {
                    tbApplicationDescription.Visibility = Visibility.Collapsed;
                    stcAnswersRecommendation.Visibility = Visibility.Visible;
                    tbApplicationQuestion.Text = selectedItem.Question;
                    tbApplicationNote.Text = selectedItem.Note;

                    // Each of the three characters maps one answer: '0' to RunState, '1' to
                    // PauseState, '2' to DelayState, anything else to Off. For example "102" gives
                    // Yes PauseState, No RunState and I-don't-know DelayState. A string of any
                    // other length leaves all three at "Off".
                    if (!string.IsNullOrEmpty(selectedItem.Hints) && selectedItem.Hints.Length == 3)
                    {
                        _yesHint = selectedItem.Hints[0] == '0' ? "RunState" : selectedItem.Hints[0] == '1' ? "PauseState" : selectedItem.Hints[0] == '2' ? "DelayState" : "Off";
                        _noHint = selectedItem.Hints[1] == '0' ? "RunState" : selectedItem.Hints[1] == '1' ? "PauseState" : selectedItem.Hints[1] == '2' ? "DelayState" : "Off";
                        _idontknowHint = selectedItem.Hints[2] == '0' ? "RunState" : selectedItem.Hints[2] == '1' ? "PauseState" : selectedItem.Hints[2] == '2' ? "DelayState" : "Off";
                    }
                }
                else
                {
                    tbApplicationDescription.Visibility = Visibility.Visible;
                    stcAnswersRecommendation.Visibility = Visibility.Collapsed;
                    // The entry's own Description wins. Otherwise the stored description is used,
                    // with its LinkDescription tags removed but their inner text kept.
                    tbApplicationDescription.Text = !string.IsNullOrEmpty(selectedItem.Description)
                                                    ? selectedItem.Description
                                                    : desc.Replace("<LinkDescription>", "")
                                                          .Replace("</LinkDescription>", "");

                    try
                    {
                        // Returns the hint area to the Off state, since no answers are offered for
                        // this entry.
                        VisualStateManager.GoToState(this, "Off", true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogAndReportException(ex);
                    }
                }

                // Checks the radio button that matches the entry's current action.
                switch (selectedItem.Action)
                {
                    case BootApplicationSummary.ActionType.Running:
                        RunRadioBtn.IsChecked = true;
                        break;
                    case BootApplicationSummary.ActionType.Paused:
                        PauseRadioBtn.IsChecked = true;
                        break;
                    case BootApplicationSummary.ActionType.Delayed:
                        DelayRadioBtn.IsChecked = true;
                        break;
                }

                // The chart gets this entry's action history from the database.
                mcChart.Data = DB.GetStartupAppsActions(selectedItem.ID);
            }
        }

        /// <summary>
        /// Applies the checked action to the selected entry. Nothing happens when no row is
        /// selected, when the checked action equals the current one, or when the database update
        /// returns -1.
        /// </summary>
        private void ApplyBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvStartupApplications.SelectedItem != null)
                {
                    BootApplicationSummary selectedItem = (BootApplicationSummary)lvStartupApplications.SelectedItem;
                    // Starting from the current action means that when no button is checked, it
                    // counts as no change.
                    BootApplicationSummary.ActionType newActionType = selectedItem.Action;

                    if (RunRadioBtn.IsChecked == true)
                    {
                        newActionType = BootApplicationSummary.ActionType.Running;
                    }
                    else if (PauseRadioBtn.IsChecked == true)
                    {
                        newActionType = BootApplicationSummary.ActionType.Paused;
                    }
                    else if (DelayRadioBtn.IsChecked == true)
                    {
                        newActionType = BootApplicationSummary.ActionType.Delayed;
                    }

                    Utils.logUserEvent("StartupManager.Apply", newActionType + "/" + selectedItem.Action);

                    if (newActionType != selectedItem.Action)
                    {
                        // Shows Processing and starts the one-second timer that puts the Apply
                        // label back; the timer runs even if the work below fails.
                        ApplyBtn.Content = StringLangs.Processing;
                        _timer.Start();

                        // The database changes before the disk or registry does. If the change
                        // below throws, the catch block writes the previous action back.
                        if (DB.UpdateStartupAction(selectedItem.ID, newActionType, false) != -1L)
                        {
                            try
                            {

                                switch (newActionType)
                                {
                                    case BootApplicationSummary.ActionType.Running:
                                        // A Null action means the entry was never changed, so its
                                        // shortcut or registry value is still in place and there
                                        // is nothing to restore or add back.
                                        if (selectedItem.Action != BootApplicationSummary.ActionType.Null)
                                        {
                                            if (selectedItem.Type == "Shortcut")
                                            {
                                                // The backup name joins the entry name and ID: Name
                                                // "Tool" with ID 12 gives "Tool-12.lnk" in the
                                                // restore folder. The removal branch below uses the
                                                // same name.
                                                string backupPath = Path.Combine(App.RestorePointsPath, selectedItem.Name + "-" + selectedItem.ID + ".lnk");
                                                string targetPath = Path.Combine(selectedItem.Path, selectedItem.Name);

                                                if (!FileHelper.FileCopy(backupPath, targetPath, true))
                                                {
                                                    throw new Exception("Can't restore shortcut: " + targetPath);
                                                }
                                            }
                                            else
                                            {
                                                // The stored Type string is parsed
                                                // case-insensitively as a RegistryValueKind. A Type
                                                // that names no kind makes Enum.Parse throw, which
                                                // reaches the catch below.
                                                RegistryHelper.SetValue(selectedItem.Path, selectedItem.Name, selectedItem.Value, (RegistryValueKind)Enum.Parse(typeof(RegistryValueKind), selectedItem.Type, true));
                                            }
                                            // Re-enabling adds the entry's startup time back to
                                            // the projected total.
                                            _totalStartupTimeChange += selectedItem.StartupTime;
                                        }
                                        break;
                                    // Paused and Delayed both take the entry out of startup.
                                    default:
                                        if (selectedItem.Type == "Shortcut")
                                        {
                                            string sourcePath = Path.Combine(selectedItem.Path, selectedItem.Name);
                                            string backupPath = Path.Combine(App.RestorePointsPath, selectedItem.Name + "-" + selectedItem.ID + ".lnk");

                                            // Only a shortcut still in place is moved. Switching
                                            // between Paused and Delayed finds it already in the
                                            // backup folder, so no file work is done.
                                            if (selectedItem.Action == BootApplicationSummary.ActionType.Null || 
                                                selectedItem.Action == BootApplicationSummary.ActionType.Running)
                                            {
                                                // The copy comes before the delete, so the shortcut
                                                // is not deleted when the copy fails; either failure
                                                // throws.
                                                if (!FileHelper.FileCopy(sourcePath, backupPath, true) || !FileHelper.Delete(sourcePath))
                                                {
                                                    throw new Exception("Can't remove shortcut: " + sourcePath);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The registry value is deleted on every Paused or
                                            // Delayed change. A read with a null default then
                                            // confirms that the value is gone.
                                            RegistryHelper.DeleteValue(selectedItem.Path, selectedItem.Name);
                                            if (RegistryHelper.GetValue(selectedItem.Path, selectedItem.Name, null) != null)
                                            {
                                                throw new Exception("Can't delete key: " + selectedItem.Path + ":" + selectedItem.Name);
                                            }
                                        }

                                        // Time is subtracted only when leaving a running state, so
                                        // going from Paused to Delayed leaves the total unchanged.
                                        if (selectedItem.Action == BootApplicationSummary.ActionType.Null || 
                                            selectedItem.Action == BootApplicationSummary.ActionType.Running)
                                        {
                                            _totalStartupTimeChange -= selectedItem.StartupTime;
                                        }
                                        break;
                                }
                                
                                ApplyBtn.Content = StringLangs.Done;
                                // Action is updated only after the disk or registry work succeeds,
                                // so the catch block below still sees the previous action.
                                selectedItem.Action = newActionType;
                                selectedItem.UseDefaultAction = false;
                                selectedItem.Refresh();

                                tbApplicationStatus.Text = selectedItem.ActionString;
                                tbApplicationStatus.Foreground = selectedItem.ActionBrush;
                            }
                            catch (Exception ex)
                            {
                                // Wraps the failure with the entry's path, name, value and type
                                // for the log.
                                Logger.Instance.LogAndReportException(new ArgumentException("SetValue: " + selectedItem.Path + ":" + selectedItem.Name + ":" + selectedItem.Value + ":" + selectedItem.Type, ex));

                                //vratiti change iz database-a
                                DB.UpdateStartupAction(selectedItem.ID, selectedItem.Action, selectedItem.UseDefaultAction);

                                // The buttons are reset to the unchanged action so they match what
                                // is actually in effect.
                                RunRadioBtn.IsChecked = false;
                                DelayRadioBtn.IsChecked = false;
                                PauseRadioBtn.IsChecked = false;
                                if (selectedItem.Action == BootApplicationSummary.ActionType.Running)
                                {
                                    RunRadioBtn.IsChecked = true;
                                }
                                else if (selectedItem.Action == BootApplicationSummary.ActionType.Delayed)
                                {
                                    DelayRadioBtn.IsChecked = true;
                                }
                                else if (selectedItem.Action == BootApplicationSummary.ActionType.Paused)
                                {
                                    PauseRadioBtn.IsChecked = true;
                                }
                            }
                            // Runs after both success and failure, so the counts and projected
                            // time follow the action actually stored on the item.
                            UpdateViewStatistics();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        /// <summary>
        /// Reads everything from the database and refills the view. It runs on the UI thread after
        /// each scan and resets the applied-change total.
        /// </summary>
        public void Load()
        {
            try
            {
                // The hashes are fetched once and reused for both remote refreshes below.
                string[] hashes = DB.GetStartupAppsHashes();
                // Remote info is refreshed only when the last check is older than NeededTimeSpan;
                // a recent check skips the call. Details follow the same rule with their own
                // setting.
                if (DateTime.UtcNow - DB.GetSettingValueAsDateTime("LastStartupDataCheck") > NeededTimeSpan())
                {
                    Utils.GetStartupAppsInfos(hashes);
                }
                if (DateTime.UtcNow - DB.GetSettingValueAsDateTime("LastStartupDetailsCheck") > NeededTimeSpan())
                {
                    Utils.GetStartupAppsDetails(hashes);
                }

                lvStartupApplications.Columns[2].Header = StringLangs.StartupTime;

                // The raw summaries are filtered first, so _bootApplications holds only entries
                // whose files exist and pass the application ID check.
                _bootApplications = UpdateBootApplications(DB.GetBootApplicationsSummary(false));
                _descriptions = DB.GetStartupAppsDescriptions();
                _lastBoot = DB.GetLastBootDetails(out _preLastBoot);

                // Without boot data the projected time reads "???" and a restart prompt is shown
                // in highlight colours. BootApplicationSummary.BootDataExist is a static flag, so
                // it applies to every entry.
                if (_lastBoot == null)
                {
                    rTotalTimeAfter.Text = "???";
                    tbYouCanSave.Text = StringLangs.PleaseRestart;

                    grdYouCanSave.Background = new SolidColorBrush(Color.FromArgb(255, 242, 202, 79));
                    tbYouCanSave.Foreground = new SolidColorBrush(Color.FromArgb(255, 18, 90, 149));

                    BootApplicationSummary.BootDataExist = false;
                }
                else
                {
                    BootApplicationSummary.BootDataExist = true;
                }

                // Placeholders shown until an entry is selected.
                tbProcessStats.Text = StringLangs.ProcessStats
                                     .Replace("{CPU}", "???")
                                     .Replace("{PEAKMEMORY}", "???")
                                     .Replace("{IO}", "???");
                tbApplicationName.Text = "";
                tbApplicationPath.Text = "";

                ObservableCollection<BootApplicationSummary> source = new ObservableCollection<BootApplicationSummary>(_bootApplications);
                lvStartupApplications.ItemsSource = source;

                // Selecting the first row raises SelectionChanged, which fills the detail pane. An
                // empty list leaves the pane blank.
                if (lvStartupApplications.ItemsSource.OfType<BootApplicationSummary>().Count() > 0)
                {
                    lvStartupApplications.SelectedIndex = 0;
                }

                // Reset so the projected time starts from the last boot exactly as recorded.
                _totalStartupTimeChange = 0.0f;

                UpdateViewStatistics();

                Logger.Instance.LogMessage("StartupManagerOpen: " + _bootApplications.Length, Logger.MessageType.Info);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        /// <summary>
        /// Keeps one entry per ID: the entry must have a Value, its FilePath must exist and its
        /// IDApplication must pass Utils.CheckApplicationID. The first passing entry for an ID
        /// stays in the result. A later one with a larger IDApplication only raises the number
        /// recorded in applicationIDs. An exception for one entry is logged and that entry is left
        /// out.
        /// </summary>
        public BootApplicationSummary[] UpdateBootApplications(BootApplicationSummary[] applications)
        {
            List<BootApplicationSummary> result = new List<BootApplicationSummary>(applications.Length);
            Dictionary<long, long> applicationIDs = new Dictionary<long, long>(applications.Length);
            for (int i = 0; i < applications.Length; i++)
            {
                // Contains with a KeyValuePair tests key and value together, so an exact ID and
                // IDApplication pair already recorded is skipped before any file check.
                if (!string.IsNullOrEmpty(applications[i].Value) && !applicationIDs.Contains(new KeyValuePair<long, long>(applications[i].ID, applications[i].IDApplication)))
                {
                    try
                    {
                        if (Utils.FileExists(applications[i].FilePath))
                        {
                            if (Utils.CheckApplicationID(applications[i].IDApplication, applications[i].FilePath))
                            {
                                if (!applicationIDs.ContainsKey(applications[i].ID))
                                {
                                    result.Add(applications[i]);
                                    applicationIDs.Add(applications[i].ID, applications[i].IDApplication);
                                }
                                else if (applicationIDs[applications[i].ID] < applications[i].IDApplication)
                                {
                                    applicationIDs[applications[i].ID] = applications[i].IDApplication;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.LogAndReportException(ex);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Counts entries by action and sums the StartupTime of running ones, with Null counted as
        /// running, as the time that could be saved. It then updates the stats text, the dashboard
        /// and the boot times.
        /// </summary>
        private void UpdateViewStatistics()
        {
            double savedTime = 0.0f;
            int runningCount = 0;
            int delayedCount = 0;
            int pausedCount = 0;
            for (int i = 0; i < _bootApplications.Length; i++)
            {
                switch (_bootApplications[i].Action)
                {
                    case BootApplicationSummary.ActionType.Null:
                    case BootApplicationSummary.ActionType.Running:
                        savedTime += _bootApplications[i].StartupTime;
                        runningCount++;
                        break;
                    case BootApplicationSummary.ActionType.Delayed:
                        delayedCount++;
                        break;
                    case BootApplicationSummary.ActionType.Paused:
                        pausedCount++;
                        break;
                }
            }

            tbApplicationsStats.Text = StringLangs.ApplicationsStats
                .Replace("{RUNNING}", runningCount.ToString())
                .Replace("{DELAYED}", delayedCount.ToString())
                .Replace("{PAUSED}", pausedCount.ToString());
            App.MainPage.UpdateDashboard(delayedCount, pausedCount, _lastBoot);

            // With a change applied, the last boot is shown in brackets and the projection after
            // it. For example, an idle uptime of 60.4 and a change of -5 show "(60)" and " 55".
            // Without a change, the previous boot is bracketed and the last boot follows it.
            if (_lastBoot != null)
            {
                if (_totalStartupTimeChange != 0.0f)
                {
                    rTotalTimeBefore.Text = "(" + Math.Round(_lastBoot.UptimeAtIdle) + ")";
                    rTotalTimeAfter.Text = " " + Math.Round(_lastBoot.UptimeAtIdle + _totalStartupTimeChange);
                }
                else
                {
                    rTotalTimeBefore.Text = _preLastBoot != null ? "(" + Math.Round(_preLastBoot.UptimeAtIdle) + ")" : "";
                    rTotalTimeAfter.Text = " " + Math.Round(_lastBoot.UptimeAtIdle);
                }
                tbYouCanSave.Text = StringLangs.YouCanSave.Replace("{SECONDS}", Math.Round(savedTime).ToString());
            }
        }

        /// <summary>
        /// Chooses how often remote data is refreshed, based on the time since App.FirstRun. Under
        /// 7 days gives 1 day, under 28 days gives 7 days, and anything later gives 14 days; 10
        /// days after first run yields 7 days.
        /// </summary>
        public TimeSpan NeededTimeSpan()
        {
            TimeSpan span = DateTime.UtcNow - App.FirstRun;
            if (span < TimeSpan.FromDays(7.0))
            {
                return TimeSpan.FromDays(1.0);
            }
            if (span < TimeSpan.FromDays(28.0))
            {
                return TimeSpan.FromDays(7.0);
            }
            return TimeSpan.FromDays(14.0);
        }

        /// <summary>
        /// Sends action records to the startup-apps SOAP service without waiting for the reply. It
        /// sends nothing when actions is empty or a connection problem has been recorded. It
        /// returns false only if setting up the call throws; that stores the time, which also
        /// blocks sending here while it stays set.
        /// </summary>
        public bool SendActions(StartupAppAction[] actions)
        {
            bool result = true;
            try
            {
                if (App.lastConnectionProblem == DateTime.MinValue && actions.Length > 0)
                {
                    logStartupAppsServicesSoapClient startupsService = new logStartupAppsServicesSoapClient();
                    startupsService.logStartupAppsServicesActionsCompleted += new EventHandler<logStartupAppsServicesActionsCompletedEventArgs>(startupsService_logStartupAppsServicesActionsCompleted);
                    startupsService.logStartupAppsServicesActionsAsync(actions);
                }
            }
            catch (Exception ex)
            {
                App.lastConnectionProblem = DateTime.UtcNow;
                Logger.Instance.LogException(ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Logs any service error, then closes the client that raised the event.
        /// </summary>
        private void startupsService_logStartupAppsServicesActionsCompleted(object sender, logStartupAppsServicesActionsCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    Logger.Instance.LogException(e.Error);
                }
                ((logStartupAppsServicesSoapClient)sender).CloseAsync();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }
    }
}
