/*
 * A slider control that shows whether the toolbar blocker is on, based on the stored
 * "ToolbarBlocker" setting. Clicking it picks Start or Stop from the click position and the stored
 * state, then sends that command through the service proxy. The UI and the setting change only
 * once the proxy succeeds and returns a zero exit code. UpdateCounter copies the stored blocked
 * count into this control and the main page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

using PCSpeedUp.Database;
using PCSpeedUp.Misc;

namespace PCSpeedUpFree
{
    public partial class ToolbarBlockerControl : UserControl
    {
        public ToolbarBlockerControl()
        {
            InitializeComponent();
        }

        private void toolbarBlockerSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // Any stored value other than "Start", including no value, shows the slider as off
            // (0).
            this.toolbarBlockerSlider.Value = (DB.GetSettingValue("ToolbarBlocker") == "Start" ? 1 : 0);
        }

        public void UpdateCounter()
        {
            // "0" is used when no count is stored yet.
            this.txtToolbarBlockedCount.Text = DB.GetSettingValue("ToolbarsBlocked", "0");
            App.MainPage.countToolbarsBlocked.Text = this.txtToolbarBlockedCount.Text;
        }

        public void RunToolbarBlockerCommand(string command)
        {
            Logger.Instance.LogMessage("ToolbarBlocker: " + command, Logger.MessageType.Info);

            try
            {
                byte[] result;

                if (!PCSpeedUpSvcProxy.Instance.Execute("ToolbarBlocker." + command, out result))
                    throw new Exception("ERROR: ToolbarBlocker." + command + ": Execute()");

                // The first four bytes of the reply are read as an int exit code, and any nonzero
                // value counts as failure.
                int exitCode = BitConverter.ToInt32(result, 0);

                if (exitCode != 0)
                    throw new Exception("ERROR: ToolbarBlocker." + command + ": returned: " + exitCode);
            }
            catch (Exception e)
            {
                // Proxy failures, a nonzero code and a reply shorter than four bytes all end here,
                // leaving the slider, setting and dashboard unchanged.
                Logger.Instance.LogAndReportException(e);
                return;
            }

            // This runs only when the command succeeded, so the slider and stored setting show the
            // state the service holds.
            this.toolbarBlockerSlider.Value = (command == "Start" ? 1 : 0);

            DB.SetSettingValue("ToolbarBlocker", command);
            App.MainPage.UpdateDashboard();
        }

        private void toolbarBlockerSlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Slider toolbarBlockerSlider = (Slider)sender;
                string value = DB.GetSettingValue("ToolbarBlocker");
                double xpos = e.GetPosition(toolbarBlockerSlider).X;

                // A click left of x=47 while stopped (or never started), or right of it while
                // started, asks for the state already held, so only the click is logged. At exactly
                // 47 neither test matches and the state toggles.
                if (xpos < 47 && value != "Start" || xpos > 47 && value == "Start")
                {
                    Utils.logUserEvent("ToolbarBlocker.Slider");
                    return;
                }

                // For example, with "Stop" stored and a click at x=60, the command is "Start".
                string command = (value == "Start" ? "Stop" : "Start");
                Utils.logUserEvent("ToolbarBlocker.Slider", command);
                RunToolbarBlockerCommand(command);
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }
    }
}
