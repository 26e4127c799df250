/*
 * Stands in for parts of System.Environment by going through COM automation. Folder paths and
 * variable expansion are passed to COMHelper.SysUtils, while environment variables and the user
 * name are read from the Windows Script Host objects WScript.Shell and WScript.Network, created
 * through AutomationFactory. GetFolderPath and GetEnvironmentVariable log and report failures
 * through Logger and then return an empty string. ExpandEnvironmentVariables and
 * GetCurrentUsername let exceptions reach the caller.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices.Automation;

namespace PCSpeedUp.Misc
{
    public static class Environment
    {
        /// <summary>
        /// Each member's name is sent as text, via ToString, to SysUtils.GetFolderPath, so renaming
        /// a member changes the name that is requested.
        /// </summary>
        public enum SpecialFolder
        {
            Fonts,
            InternetCache,
            LocalApplicationData,
            Recent,
            Startup,
            ApplicationData,
            CommonStartup
        }

        public static string GetFolderPath(Environment.SpecialFolder folder)
        {
            string returnValue = "";

            try
            {
                returnValue = COMHelper.SysUtils.GetFolderPath(folder.ToString());
            }
            catch (Exception error)
            {
                Logger.Instance.LogAndReportException(error);
            }

            return returnValue;
        }

        public static string GetEnvironmentVariable(string variable, EnvironmentVariableTarget target)
        {
            string returnValue = string.Empty;

            // The shell object is created outside the try, so a failure to create it is not logged
            // and reaches the caller.
            dynamic shell = AutomationFactory.CreateObject("WScript.Shell");
            using (shell)
            {
                try
                {
                    string envTargetName = string.Empty;
                    // Maps the .NET target to the WScript.Shell environment names System, User and
                    // Process; an undefined target value leaves the name empty.
                    switch (target)
                    {
                        case EnvironmentVariableTarget.Machine:
                            envTargetName = "System";
                            break;

                        case EnvironmentVariableTarget.User:
                            envTargetName = "User";
                            break;

                        case EnvironmentVariableTarget.Process:
                            envTargetName = "Process";
                            break;
                    }
                    dynamic environment = shell.Environment(envTargetName);
                    using (environment)
                    {
                        // Indexing the environment collection by the variable's name gives its
                        // value.
                        returnValue = environment[variable];
                    }
                }
                catch (Exception ex)
                {
                    string details = string.Format("Error GetEnvironmentVariable(variable=[{0}], target=[{1}]); ", variable, target.ToString());
                    Logger.Instance.LogAndReportException(details, ex);
                }
            }
            return returnValue;
        }

        public static string ExpandEnvironmentVariables(string name)
        {
            return COMHelper.SysUtils.ExpandEnvironmentVariables(name);
        }

        public static string GetCurrentUsername()
        {
            string returnValue = string.Empty;

            // Neither creating the object nor reading UserName is inside a try, so any failure
            // reaches the caller.
            dynamic network = AutomationFactory.CreateObject("WScript.Network");
            using (network)
            {
                returnValue = network.UserName;
            }
            return returnValue;
        }
    }
}
