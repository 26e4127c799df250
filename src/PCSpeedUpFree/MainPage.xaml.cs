/*
 * Runs the main shell page: it picks and stores the UI language, switches between dashboard,
 * startup and toolbar views through visual states, and fills the dashboard counters. When the page
 * loads it starts a background toolbar scan. The busy indicator is queued on the dispatcher before
 * the worker starts, and the completion handler reverses it. The scan fills the
 * App.ToolbarsAddonsCollection created in the constructor, and the toolbar remover control then
 * displays the result. Window chrome actions act on Application.Current.MainWindow.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using PCSpeedUp.Database;
using System.ComponentModel;
using PCSpeedUp;
using PCSpeedUpFree.Scanners;
using PCSpeedUp.Misc;
using System.Collections.ObjectModel;
using System.Windows.Browser;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows.Input;
using System.Resources;
using PCSpeedUpFree.Resources;
using System.Windows.Interop;

namespace PCSpeedUpFree
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Created in MainPage_Loaded and used as the page's DataContext, so dashboard bindings
        /// resolve against it.
        /// </summary>
        private CPUUsage cpuUsage;

        public MainPage()
        {
            // Language precedence: a stored "ForceLanguage" setting wins, then the same key in app
            // settings, then the two-letter ISO name of the current culture (for example "de" for
            // de-DE).
            string selectedLanguage = PCSpeedUp.Database.DB.GetSettingValue("ForceLanguage");
            if (string.IsNullOrEmpty(selectedLanguage) && PCSpeedUp.Misc.ConfigurationManager.AppSettings.ContainsKey("ForceLanguage")) selectedLanguage = PCSpeedUp.Misc.ConfigurationManager.AppSettings["ForceLanguage"];
            if (string.IsNullOrEmpty(selectedLanguage)) selectedLanguage = System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
            // The language is chosen before the XAML loads, but settingsControl is only set after
            // InitializeComponent, hence the null check below.
            this.InitializeComponent();

            if (settingsControl != null)
            {
                settingsControl.SetNewCulture(selectedLanguage);
                settingsControl.SelectDefaultLanguage(selectedLanguage);
            }
            // The setting is written only when it changes, so the first run stores the
            // culture-derived language and later runs reuse it.
            if (PCSpeedUp.Database.DB.GetSettingValue("ForceLanguage") != selectedLanguage)
            {
                PCSpeedUp.Database.DB.SetSettingValue("ForceLanguage", selectedLanguage);
            }
            App.Language = selectedLanguage;

            this.Loaded += new RoutedEventHandler(MainPage_Loaded);

            // This is created here, before Loaded fires, because StartSilentScan passes this same
            // collection to the scanner.
            App.ToolbarsAddonsCollection = new ObservableCollection<PCSpeedUp.BrowserExtensionProblem>();          
        }

        /// <summary>
        /// Resets all six navigation links to InactiveLink and then marks the sender ActiveLink. A
        /// null sender leaves every link inactive.
        /// </summary>
        public void SetActiveLink(HyperlinkButton sender)
        {
            try
            {
                VisualStateManager.GoToState(hbDashboard, "InactiveLink", true);
                VisualStateManager.GoToState(hbStartupManager, "InactiveLink", true);
                VisualStateManager.GoToState(hbStartupHistory, "InactiveLink", true);
                VisualStateManager.GoToState(hbToolbarBlocker, "InactiveLink", true);
                VisualStateManager.GoToState(hbToolbarRemover, "InactiveLink", true);
                VisualStateManager.GoToState(hbSettings, "InactiveLink", true);

                if (sender != null)
                    VisualStateManager.GoToState(sender, "ActiveLink", true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }


        private void hbStartupManager_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("StartupManager");
                SetActiveLink(hbStartupManager);
                VisualStateManager.GoToState(this, "StartupManager", true);

            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void hbStartupHistory_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("StartupHistory");
                SetActiveLink(hbStartupHistory);
                VisualStateManager.GoToState(this, "StartupHistory", true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        /// <summary>
        /// The chart is loaded only while App.CoordinateData holds 20 or fewer items; larger sets
        /// skip LoadChart here.
        /// </summary>
        private void StartupHistory_Completed(object sender, EventArgs e)
        {
            if (App.CoordinateData.Count <= 20)
            {
                historyStartupControl.LoadChart();

            }
        }

        private void hbToolbarRemover_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("ToolbarRemover");
                SetActiveLink(hbToolbarRemover);
                VisualStateManager.GoToState(this, "ToolbarRemover", true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void hbToolbarBlocker_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("ToolbarBlocker");
                SetActiveLink(hbToolbarBlocker);
                VisualStateManager.GoToState(this, "ToolbarBlocker", true);
                // The blocker counter is refreshed each time its view is opened, not just at
                // startup.
                toolbarBlocker.UpdateCounter();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void hbSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("Settings");
                SetActiveLink(hbSettings);
                VisualStateManager.GoToState(this, "Settings", true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void hbDashboard_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("Dashboard");
                SetActiveLink(hbDashboard);
                // The dashboard has no state of its own; returning to it means going back to
                // DefaultState.
                VisualStateManager.GoToState(this, "DefaultState", true);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }
        /// <summary>
        /// Updates startup disabled/delayed/error count on Dashboard
        /// </summary>
        public void UpdateDashboard(int delayed, int paused, BootDetails bootDetails)
        {
            // Example: a bootDetails.UptimeAtIdle of 42.6 shows as "43s". A null bootDetails
            // leaves the uptime text and the startup status panel as they were.
            countStartupAppDelayed.Text = delayed.ToString();
            countStartupAppPaused.Text = paused.ToString();
            if (bootDetails != null)
            {
                countErrorSystemStartup.Text = Math.Round(bootDetails.UptimeAtIdle) + "s";
                stcStartupStatus.Visibility = Visibility.Collapsed;
            }
        }

        public void UpdateDashboard()
        {
            // The toolbar status panel is shown only when the setting is exactly "Start"; any
            // other value, including null, hides it.
            if (PCSpeedUp.Database.DB.GetSettingValue("ToolbarBlocker") != "Start")
                stcToolbarStatus.Visibility = Visibility.Collapsed;
            else
                stcToolbarStatus.Visibility = Visibility.Visible;

            toolbarBlocker.UpdateCounter();
        }

        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ProgramSettings.CheckApplicationUpdated();
                // The upgrade may have reset MeasureBoottime after the settings control read it.
                settingsControl.chbMeasureBoottime.IsChecked = ProgramSettings.IsMeasuringBoottime();

                txtVersion.Text = StringLangs.Version.Replace("{0}", App.Version.Substring(0, 5));

                // "0" is passed as the fallback for each counter.
                countToolbarsBlocked.Text = PCSpeedUp.Database.DB.GetSettingValue("ToolbarsBlocked", "0");
                countToolbarRemoved.Text = PCSpeedUp.Database.DB.GetSettingValue("ToolbarsRemoved", "0");

                // Unlike UpdateDashboard(), this only ever collapses the panel; it never sets it
                // back to visible.
                if (PCSpeedUp.Database.DB.GetSettingValue("ToolbarBlocker") != "Start")
                    stcToolbarStatus.Visibility = Visibility.Collapsed;

                // The stored toolbar result is deleted before the new silent scan is started.
                PCSpeedUp.Database.DB.DeleteLastToolbarResult();

                this.StartSilentScan();

                // CPUUsage in dashboard
                cpuUsage = new CPUUsage();
                this.DataContext = cpuUsage;

                // Boot applications are summarised, turned into startup actions, and passed to the
                // startup manager control.
                startupManager.SendActions(PCSpeedUp.Database.DB.GetStartupActions(PCSpeedUp.Database.DB.GetBootApplicationsSummary(true)));

                PCSpeedUp.Misc.Utils.logUserEvent("applicationStart", PCSpeedUp.Misc.Utils.GetRequestID());
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void StartSilentScan()
        {
            try
            {
                // Progress reporting and cancellation are enabled on the worker; the scanner
                // receives the worker itself in worker_DoWork.
                BackgroundWorker worker = new BackgroundWorker();
                worker.WorkerReportsProgress = true;
                worker.WorkerSupportsCancellation = true;
                // The busy view (loading grid shown, Remove button hidden, animation running) is
                // queued on the UI dispatcher while the worker starts.
                this.Dispatcher.BeginInvoke(() =>
                {
                    toolbarRemoverControl.grdLoad.Visibility = Visibility.Visible;
                    toolbarRemoverControl.btnRemove.Visibility = Visibility.Collapsed;
                    toolbarRemoverControl.BusyIndicatorAnim.Begin();
                });

                // Both handlers are attached before RunWorkerAsync, so completion cannot fire
                // before it has a listener.
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);

                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

                worker.RunWorkerAsync();
            }
            catch (Exception ex) { Logger.Instance.LogAndReportException(ex); }
        }
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The completion handler does not inspect e.Error or e.Cancelled. The scan result is
            // displayed and the busy view is cleared whatever the outcome.
            toolbarRemoverControl.DisplayData(Status.SCAN);
            // Restores the state set in StartSilentScan: the animation stops, the loading grid
            // hides and the Remove button returns.
            this.Dispatcher.BeginInvoke(() =>
            {
                toolbarRemoverControl.BusyIndicatorAnim.Stop();
                toolbarRemoverControl.grdLoad.Visibility = Visibility.Collapsed;
                toolbarRemoverControl.btnRemove.Visibility = Visibility.Visible;
            });
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;

            // Only the worker thread's cultures are set to en-US, so culture-dependent parsing
            // during the scan uses fixed rules. The UI thread keeps the language chosen in the
            // constructor.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");

            // The scanner receives the worker, the event args and the shared collection created in
            // the constructor.
            ToolbarsScanner scanner = new ToolbarsScanner(worker, e, App.ToolbarsAddonsCollection);
            scanner.Scan();
        }

        private void UserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Pressing the left button anywhere on the page that does not handle the event itself
            // lets the user drag the whole window.
            Application.Current.MainWindow.DragMove();
        }

        private void UserControl_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the right-button press handled suppresses Silverlight's default context
            // menu.
            e.Handled = true;
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("Minimize");
                // Minimizes the main window through WindowState rather than closing the page.
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PCSpeedUp.Misc.Utils.logUserEvent("Exit");
                // Closing the main window ends the application; the click is logged first so the
                // event is recorded before shutdown.
                Application.Current.MainWindow.Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }
    }
}
