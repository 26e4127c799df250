using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PCSpeedUp;
using PCSpeedUp.Database;
using PCSpeedUp.Misc;
using PCSpeedUpFree.Resources;

namespace PCSpeedUpFree
{
    /// <summary>
    /// Lists the toolbars the silent scan found and removes the selected ones.
    /// </summary>
    public partial class ToolbarRemoverControl : UserControl
    {
        private ObservableCollection<BrowserExtensionProblem> toolbars;

        public ToolbarRemoverControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the detections of the scan that have the given status.
        /// </summary>
        public void DisplayData(Status status)
        {
            toolbars = new ObservableCollection<BrowserExtensionProblem>(App.ToolbarsAddonsCollection.Where(t => t.ExtensionStatus == status));
            lvToolbars.ItemsSource = toolbars;
        }

        /// <summary>
        /// Runs ProblemsFixer on the selected entries behind the busy overlay, then counts the
        /// toolbars with a part removed by this run into the ToolbarsRemoved setting and the dashboard.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (toolbars == null || !toolbars.Any(t => t.IsSelected))
                return;
            Utils.logUserEvent("ToolbarRemover.Remove");
            grdLoad.Visibility = Visibility.Visible;
            btnRemove.Visibility = Visibility.Collapsed;
            BusyIndicatorAnim.Begin();
            string[] removedBefore = toolbars.Where(t => t.Status == StringLangs.Fixed).Select(t => t.Name).ToArray();

            // The statuses ProblemsFixer writes come in the UI language.
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            BackgroundWorker worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += (s, args) =>
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                new ProblemsFixer(worker, args).FixProblems(toolbars);
            };
            worker.RunWorkerCompleted += (s, args) =>
            {
                try
                {
                    if (args.Error != null)
                        Logger.Instance.LogAndReportException(args.Error);
                    int removed = toolbars.Where(t => t.Status == StringLangs.Fixed).Select(t => t.Name).Except(removedBefore).Count();
                    foreach (BrowserExtensionProblem t in toolbars.Where(t => t.Status == StringLangs.Fixed))
                        t.IsSelected = false;
                    string total = (int.Parse(DB.GetSettingValue("ToolbarsRemoved", "0")) + removed).ToString();
                    DB.SetSettingValue("ToolbarsRemoved", total);
                    App.MainPage.countToolbarRemoved.Text = total;
                    lvToolbars.ItemsSource = null;
                    lvToolbars.ItemsSource = toolbars;
                }
                catch (Exception ex)
                {
                    Logger.Instance.LogAndReportException(ex);
                }
                finally
                {
                    BusyIndicatorAnim.Stop();
                    grdLoad.Visibility = Visibility.Collapsed;
                    btnRemove.Visibility = Visibility.Visible;
                }
            };
            worker.RunWorkerAsync();
        }
    }
}
