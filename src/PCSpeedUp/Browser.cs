/*
 * Tells through WMI whether a browser's process is running.
 */
using System;
using System.Runtime.InteropServices.Automation;
using PCSpeedUp.Misc;

namespace PCSpeedUp
{
    /// <summary>
    /// Every read of a property below runs a new WMI query; no result is kept between reads.
    /// </summary>
    public class Browser
    {
        public bool IsFirefoxRunning { get { return IsProcessRunning("firefox.exe"); } }
        public bool IsChromeRunning { get { return IsProcessRunning("chrome.exe"); } }
        public bool IsInternetExplorerRunning { get { return IsProcessRunning("iexplore.exe"); } }

        /// <summary>
        /// A failed query is logged and counted as not running.
        /// </summary>
        private static bool IsProcessRunning(string processName)
        {
            // Any failure, from creating the automation object to running the query, lands in the
            // catch and ends in false.
            try
            {
                dynamic wmi = AutomationFactory.CreateObject("WbemScripting.SWbemLocator");
                using (wmi)
                {
                    // Both security settings are applied before ConnectServer so that they hold
                    // for the connection it opens.
                    wmi.Security_.ImpersonationLevel = 3;
                    wmi.Security_.AuthenticationLevel = 4;
                    dynamic wmiService = wmi.ConnectServer(".", "root\\cimv2");
                    dynamic items = wmiService.ExecQuery("Select * from Win32_Process where Name='" + processName + "'");

                    // Any number of matches counts, so three chrome.exe processes give true just
                    // as one does.
                    return items.Count > 0;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            return false;
        }
    }
}
