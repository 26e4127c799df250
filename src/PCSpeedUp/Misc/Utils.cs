/*
 * Static helpers that read system figures (memory, network usage, CPU times, OS bitness) by
 * calling COMHelper.SysUtils and parsing its text replies. They also decide whether files,
 * directories and icon paths exist by trying the raw, unquoted, environment-expanded,
 * WOW64-redirected and search-path forms in turn. Other helpers render SQLite commands with
 * literal values, open web pages through a shell automation object, and send usage events and
 * error reports to web services. Error reporting shares throttling state on App under
 * App.WebserviceLock, and a failed report sets App.lastConnectionProblem, which stops the
 * startup-app queries. Many methods catch exceptions, log them and return false or a default.
 */
using PCSpeedUp.Database;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Runtime.InteropServices.Automation;
using Microsoft.CSharp.RuntimeBinder;
using PCSpeedUpFree;
using PCSpeedUpFree.LogError;
using PCSpeedUpFree.LogStartupApplicationsServices;

namespace PCSpeedUp.Misc
{
    public static class Utils
    {
        
        #region System Methods
        #region GlobalMemoryStatusEx
        /// <summary>
        /// Cache for Is64BitOS. It stays null until the first read, and stays null again if the COM
        /// call returns null.
        /// </summary>
        private static bool? _is64BitOS = null;
        /// <summary>
        /// Expects a reply of the form "total|available". For example, "8589934592|4294967296"
        /// gives 8 GiB total and 4 GiB available. Both outs start at 0, but if the second field is
        /// missing or not numeric, ulTotalPhys may already hold the first value when false is
        /// returned.
        /// </summary>
        public static bool GlobalMemoryStatusEx(out ulong ulTotalPhys, out ulong ulAvailPhys)
        {
            ulTotalPhys = 0;
            ulAvailPhys = 0;

            try
            {
                dynamic retStr = COMHelper.SysUtils.GlobalMemoryStatus();
                string[] strRet = ((string)retStr).Split('|');
                ulTotalPhys = UInt64.Parse(strRet[0]);
                ulAvailPhys = UInt64.Parse(strRet[1]);
                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
            }

            return false;
        }
        #endregion


        #region GetNetworkUsage
        /// <summary>
        /// The reply is a single unsigned decimal number. A ThreadAbortException on the calling
        /// thread is not logged, and the method returns false.
        /// </summary>
        public static bool GetNetworkUsage(out ulong networkUsage)
        {
            networkUsage = 0;
            try
            {
                dynamic str = COMHelper.SysUtils.GetNetworkUsage();
                networkUsage = UInt64.Parse((string)str);
                return true;
            }
            catch(ThreadAbortException)
            {
                //to nothing - expected
            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
            }
            return false;
        }
        #endregion

        #region GetSystemTimes
        /// <summary>
        /// The reply is "idle|kernel|user", parsed as unsigned and cast to long in the default
        /// unchecked context. Values above long.MaxValue would therefore wrap to negative numbers.
        /// </summary>
        public static bool GetSystemTimes(out long lpIdleTime, out long lpKernelTime, out long lpUserTime)
        {
            lpIdleTime = 0;
            lpKernelTime = 0;
            lpUserTime = 0;

            try
            {
                dynamic retStr = COMHelper.SysUtils.GetSystemTimesEx();
                string[] strRet = ((string)retStr).Split('|');
                lpIdleTime = (long)UInt64.Parse(strRet[0]);
                lpKernelTime = (long)UInt64.Parse(strRet[1]);
                lpUserTime = (long)UInt64.Parse(strRet[2]);
                return true;
            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
            }
            return false;
        }
        #endregion

        #region Is64BitOS
        public static bool Is64BitOS
        {
            get
            {
                // Queries COM only while no value is cached. A null result leaves the cache empty,
                // so the next read queries again and this read reports false.
                if (!_is64BitOS.HasValue)              
                    _is64BitOS = COMHelper.SysUtils.Is64BitOS();
                   
               return _is64BitOS.HasValue && _is64BitOS.Value;
            }
        }
        #endregion

        #region FileWithArgumentsExists
        /// <summary>
        /// Any exception, including a null path, is swallowed and gives false.
        /// </summary>
        public static bool FileWithArgumentsExists(String path)
        {
            try
            {
                // Command untrimmed starts with quote
                path = path.Trim('\"', ' ');

                // Tests the whole string first, then drops the last space-separated word and tests
                // what remains, repeating until no space is left. For example, "C:\Program
                // Files\App\app.exe -min" is tested as "C:\Program Files\App\app.exe", which exists,
                // and the method returns true there. The shorter "C:\Program" is reached only if that
                // longer test fails.
                while (path.Contains(" "))
                {
                    if (FileExists(path))
                    {
                        return true;
                    }

                    // Trimming after the cut removes a closing quote left at the end. For example,
                    // "C:\a b\x.exe" -c is first trimmed to C:\a b\x.exe" -c, which fails the
                    // test. Cutting at the last space gives C:\a b\x.exe", and trimming that gives
                    // C:\a b\x.exe.
                    path = path.Substring(0, path.LastIndexOf(' ')).Trim('\"', ' ');
                }

                if (FileExists(path))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
        #endregion

        #region SearchPath
        /// <summary>
        /// Used by FileExists so that a bare name such as a program file name can be found through
        /// the system search path.
        /// </summary>
        public static bool SearchPath(String fileName)
        {
            String retPath;
            return SearchPath(fileName, null, out retPath);
        }

        public static bool SearchPath(String fileName, String Path, out String retPath)
        {
            // A null or empty search path is passed as an empty string. A whitespace-only reply
            // counts as not found.
            retPath = COMHelper.SysUtils.SearchPath(!String.IsNullOrEmpty(Path) ? Path : String.Empty, fileName);
            return !String.IsNullOrWhiteSpace(retPath);
        }
        #endregion

        #region IconExists
        /// <summary>
        /// IconPath must not be null, because this method has no catch. The path is lowercased and
        /// unquoted first, so the later checks see that normalised form.
        /// </summary>
        public static bool IconExists(string IconPath)
        {
            string path = string.Copy(IconPath.Trim().ToLower());

            path = COMHelper.SysUtils.PathUnquoteSpaces(path);
            // A leading "@" marks a resource reference. Only the file after it is tested.
            if (path.StartsWith("@"))
            {
                path = path.Substring(1);
            }
            // "%1" is a placeholder filled in at run time, so it is accepted without a file check.
            if (path == "%1")
            {
                return true;
            }
            // In the "file,index" form only the file part is tested. For example, c:\x\lib.dll,-21
            // is tested as c:\x\lib.dll.
            int pos = path.IndexOf(',');
            if (pos > -1)
            {
                path = path.Substring(0, pos);
                return Utils.FileExists(path);
            }

            // With no comma present, PathParseIconLocation reduces the path to its file part. An
            // empty or whitespace result is treated as missing.
            path = COMHelper.SysUtils.PathParseIconLocation(path);

            return !string.IsNullOrWhiteSpace(path) && Utils.FileExists(path);

        }
        #endregion

        #region CheckIfIsLaptop
        /// <summary>
        /// Returns true when WMI reports at least one Win32_Battery instance. Any failure is
        /// reported and gives false.
        /// </summary>
        public static bool CheckIfIsLaptop()
        {
            try
            {
                dynamic wmi = AutomationFactory.CreateObject("WbemScripting.SWbemLocator");
                using (wmi)
                {
                    wmi.Security_.ImpersonationLevel = 3;
                    wmi.Security_.AuthenticationLevel = 4;
                    dynamic wmiService = wmi.ConnectServer(".", "root\\cimv2");
                    dynamic items = wmiService.ExecQuery("Select * from Win32_Battery");

                    return items.Count > 0;
                }

            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }
            return false;
        }

        #endregion
        #region HTTP
        /// <summary>
        /// A blank URL returns at once. When an event name is given, it is logged before each
        /// launch attempt.
        /// </summary>
        public static void openPage(string sURL, string logEventName)
        {
            int runResult = -1;
            if (string.IsNullOrWhiteSpace(sURL)) return;

            try
            {
                if (!string.IsNullOrWhiteSpace(logEventName))
                {
                    logUserEvent(logEventName);
                }
                dynamic shell = AutomationFactory.CreateObject("WScript.Shell");
                using (shell)
                {
                    runResult = Convert.ToInt32(shell.Run(sURL));
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogAndReportException(e);
            }

            // A nonzero Run result triggers the fallback launch, as does the -1 left when the
            // first attempt threw. The fallback strips quotes from the URL and wraps it in quotes.
            // It logs the event again with the value "IE".
            if (runResult != 0)
            {
                try
                {
                    if (!string.IsNullOrWhiteSpace(logEventName))
                    {
                        logUserEvent(logEventName, "IE");
                    }
                    dynamic shell = AutomationFactory.CreateObject("WScript.Shell");
                    using (shell)
                    {
                        runResult = Convert.ToInt32(shell.Run("iexplore.exe \"" + sURL.Replace("\"", "") + "\""));
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogAndReportException(e);
                }
            }
        }
        #endregion
        #endregion

        #region Logging Methods
        public static TextWriter logWriter = null;
        #endregion

        #region SQL Methods
        /// <summary>
        /// Returns commandText with each parameter name replaced, in array order, by a literal
        /// built from its value. String.Replace changes every occurrence of the name. A null
        /// parameters array returns the text unchanged.
        /// </summary>
        public static string ParseSqlCommand(string commandText, SQLiteParameter[] parameters)
        {
            string tmpCommandString = commandText;

            if (parameters != null)
            {
                foreach (SQLiteParameter parameter in parameters)
                {
                    // A null value becomes the SQL keyword NULL, whatever the declared Type.
                    if (parameter.Value == null)
                    {
                        tmpCommandString = tmpCommandString.Replace(parameter.Name, "NULL");
                    }
                    else if (parameter.Type == typeof(DateTime))
                    {
                        // DateTime values are written as quoted text in "yyyy-MM-dd HH:mm:ss"
                        // form.
                        tmpCommandString = tmpCommandString.Replace(parameter.Name, String.Format("'{0}'", ((DateTime)parameter.Value).ToString("yyyy-MM-dd HH:mm:ss")));
                    }
                    else if (parameter.Type == typeof(string))
                    {
                        // Null characters are removed first, then single quotes are doubled. For
                        // example, it's becomes 'it''s'.
                        tmpCommandString = tmpCommandString.Replace(parameter.Name, String.Format("'{0}'", DoubleQuoteForSql(((string)parameter.Value).Replace("\0", ""))));
                    }
                    else if (parameter.Type == typeof(Byte[]))
                    {
                        // Byte arrays are written as quoted Base64 text.
                        tmpCommandString = tmpCommandString.Replace(parameter.Name, String.Format("'{0}'", Convert.ToBase64String((byte[])parameter.Value)));
                    }
                    else
                    {
                        // Other types use ToString, which follows the current culture for numbers
                        // with decimals.
                        tmpCommandString = tmpCommandString.Replace(parameter.Name, parameter.Value.ToString());
                    }
                }
            }

            return tmpCommandString;
        }
        #endregion

        #region File System Methods
        /// <summary>
        /// Result of the drive probe. SkipCheck makes FileExists and DirectoryExists report true
        /// without confirming the file.
        /// </summary>
        private enum DriveCheck
        {
            ValidDrive = 0,
            InvalidDrive = 1,
            SkipCheck = 3
        }

        /// <summary>
        /// Pairs of (token, native 64-bit token). A 32-bit process on 64-bit Windows sees
        /// %programfiles% as the x86 folder and has system32 redirected, while sysnative reaches
        /// the real System32. The tokens are lowercase because they are matched against a
        /// lowercased path.
        /// </summary>
        private static readonly string[][] Wow64Redirections = new string[][]
        {
            new string[] { "%programfiles%", "%programw6432%" },
            new string[] { "%windir%\\system32", "%windir%\\sysnative" },
            new string[] { "%systemroot%\\system32", "%systemroot%\\sysnative" },
            new string[] { "%commonprogramfiles%", "%commonprogramw6432%" }
        };

        /// <summary>
        /// Reduces the path to its root and maps the drive type to a decision. Removable, network
        /// and CD drives are not probed, and a missing or unknown root is invalid. A fixed or other
        /// drive type, or an empty root, gives ValidDrive.
        /// </summary>
        private static DriveCheck ValidDriveType(string path)
        {
            path = COMHelper.SysUtils.PathStripToRoot(path);

            if (!string.IsNullOrEmpty(path))
            {
                // The COM reply is dynamic, so it is cast to int before becoming the DriveType
                // enum.
                DriveType driveType = (DriveType)(int)COMHelper.SysUtils.GetDriveType(path);

                switch (driveType)
                {
                    case DriveType.Removable:
                    case DriveType.Network:
                    case DriveType.CDRom:
                        return DriveCheck.SkipCheck;
                    case DriveType.NoRootDirectory:
                    case DriveType.Unknown:
                        return DriveCheck.InvalidDrive;
                }
            }

            return DriveCheck.ValidDrive;
        }

        /// <summary>
        /// Tries the cheapest forms first and stops at the first hit. The order is raw text,
        /// trimmed and unquoted, environment-expanded, WOW64 alternatives, then the search path.
        /// Illegal characters and an invalid drive give false. An unreached file on a removable,
        /// network or CD drive gives true. On a valid fixed drive, falling through all the checks
        /// gives false.
        /// </summary>
        public static bool FileExists(string filePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return false;
                }

                if (COMHelper.SysUtils.FileExists(filePath))
                {
                    return true;
                }

                string path = filePath.Trim();
                if (path.StartsWith("\"") && path.EndsWith("\""))
                {
                    path = path.Trim('\"');
                }

                if (COMHelper.SysUtils.FileExists(path))
                {
                    return true;
                }

                if (path.Contains("%"))
                {
                    string expandedPath = COMHelper.SysUtils.ExpandEnvironmentVariables(path);
                    if (COMHelper.SysUtils.FileExists(expandedPath))
                    {
                        return true;
                    }

                    // For example, %ProgramFiles%\app\a.exe expands to the x86 folder in a 32-bit
                    // process. The retry tests %programw6432%\app\a.exe, which expands to the
                    // native Program Files folder.
                    if (Is64BitOS)
                    {
                        string lowerPath = path.ToLower();
                        foreach (string[] redirection in Wow64Redirections)
                        {
                            if (lowerPath.Contains(redirection[0]))
                            {
                                if (COMHelper.SysUtils.FileExists(COMHelper.SysUtils.ExpandEnvironmentVariables(lowerPath.Replace(redirection[0], redirection[1]))))
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    // Later steps work on the expanded path, so SearchPath and the drive probe see
                    // a real drive letter.
                    path = expandedPath;
                }

                if (SearchPath(path))
                {
                    return true;
                }

                if (FindAnyIllegalChars(path))
                {
                    return false;
                }

                DriveCheck driveCheck = ValidDriveType(path);
                if (driveCheck == DriveCheck.InvalidDrive)
                {
                    return false;
                }
                if (driveCheck == DriveCheck.SkipCheck)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
            }

            return false;
        }

        /// <summary>
        /// Follows the same order as FileExists, but skips the search-path and illegal-character
        /// steps. It has no catch, and it expands the WOW64 alternative with
        /// Environment.ExpandEnvironmentVariables. Reaching the end on a valid fixed drive gives
        /// false.
        /// </summary>
        public static bool DirectoryExists(string dirPath)
        {
            if (string.IsNullOrWhiteSpace(dirPath))
            {
                return false;
            }

            if (COMHelper.SysUtils.DirectoryExists(dirPath))
            {
                return true;
            }

            string path = dirPath.Trim();
            if (path.StartsWith("\"") && path.EndsWith("\""))
            {
                path = path.Trim('\"');
            }

            if (COMHelper.SysUtils.DirectoryExists(path))
            {
                return true;
            }

            if (path.Contains("%"))
            {
                string expandedPath = COMHelper.SysUtils.ExpandEnvironmentVariables(path);
                if (COMHelper.SysUtils.DirectoryExists(expandedPath))
                {
                    return true;
                }

                if (Is64BitOS)
                {
                    string lowerPath = path.ToLower();
                    foreach (string[] redirection in Wow64Redirections)
                    {
                        if (lowerPath.Contains(redirection[0]))
                        {
                            if (COMHelper.SysUtils.DirectoryExists(Environment.ExpandEnvironmentVariables(lowerPath.Replace(redirection[0], redirection[1]))))
                            {
                                return true;
                            }
                        }
                    }
                }

                path = expandedPath;
            }

            DriveCheck driveCheck = ValidDriveType(path);
            if (driveCheck == DriveCheck.InvalidDrive)
            {
                return false;
            }
            if (driveCheck == DriveCheck.SkipCheck)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Splits at the last directory separator and tests the directory part and the file part
        /// against Path.GetInvalidPathChars. With no separator, the whole path is tested as the
        /// directory part.
        /// </summary>
        private static bool FindAnyIllegalChars(string path)
        {
            string dirName = path;
            string fileName = "";
            int pos = 0;

            if ((pos = path.LastIndexOf(Path.DirectorySeparatorChar)) >= 0)
            {
                dirName = path.Substring(0, pos);
                if (pos + 1 < path.Length)
                {
                    fileName = path.Substring(pos + 1);
                }
            }

            if (dirName.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(fileName) && fileName.IndexOfAny(Path.GetInvalidPathChars()) != -1)
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so the value can sit inside a single-quoted SQL literal. A null
        /// value throws.
        /// </summary>
        public static String DoubleQuoteForSql(String value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// An ID of -1 or a blank path gives false without querying. Otherwise the result is true
        /// only when the database returns the same ID for this ID, the file length and the path.
        /// Errors are reported and give false.
        /// </summary>
        public static bool CheckApplicationID(long applicationID, string filePath)
        {
            try
            {
                if (applicationID != -1 && !string.IsNullOrWhiteSpace(filePath))
                {
                    FileInformation fileInfo = new FileInformation(filePath);

                    return applicationID == DB.GetApplicationID(applicationID, fileInfo.Length, filePath);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
            return false;
        }

        /// <summary>
        /// Resolves the ID in this order: the stored setting, then App.CampaignID, then a value
        /// parsed from the installer path in the registry. Any newly found value is saved, so later
        /// calls read it from the database. Null is returned as "".
        /// </summary>
        public static string GetRequestID()
        {
            string requestId = DB.GetSettingValue("RequestID");
            try
            {
                if (string.IsNullOrWhiteSpace(requestId))
                {
                    if (!string.IsNullOrWhiteSpace(PCSpeedUpFree.App.CampaignID))
                    {
                        requestId = PCSpeedUpFree.App.CampaignID;
                    }
                    else
                    {
                        string installerPath = (string)RegistryHelper.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Rallarix Limited\PC Speed Up", "Installer", "");
                        if (!String.IsNullOrEmpty(installerPath))
                        {
                            // A backslash at index 0 is ignored, because pos must be greater than
                            // 0.
                            int pos = installerPath.LastIndexOf(@"\");

                            if (pos > 0)
                            {
                                // The kept text starts with the backslash, and the piece after the
                                // first underscore is used. For example, C:\dl\setup_abc123_x.exe
                                // gives \setup_abc123_x.exe, which splits into \setup, abc123 and
                                // x.exe, so the ID is abc123.
                                installerPath = installerPath.Substring(pos);
                                string[] parts = installerPath.Split('_');
                                if (parts.Length > 1)
                                {
                                    requestId = parts[1];
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(requestId))
                        DB.SetSettingValue("RequestID", requestId);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
            return requestId ?? "";
        }

        public struct UserlogData
        {
            public string EventName;
            public string EventValue;

            public UserlogData(string eventName, string eventValue)
            {
                this.EventName = eventName;
                this.EventValue = eventValue;
            }
        }

        public static void logUserEvent(string eventName)
        {
            logUserEvent(eventName, "");
        }


        /// <summary>
        /// The event is always written to the local log. It is sent only while no more than 30
        /// whole days have passed since App.FirstRun. Failures are logged and never thrown to the
        /// caller.
        /// </summary>
        public static void logUserEvent(string eventName, string eventValue)
        {
            try
            {
                Logger.Instance.LogMessage(eventName + ": " + eventValue, Logger.MessageType.UserLog);
                const int PRODUCT_PC_SPEED_UP_FREE = 22;
                
                String jsonString;
                byte[] reply;
                int error;

             

                TimeSpan sinceFirstRun = DateTime.UtcNow - PCSpeedUpFree.App.FirstRun;
                if (sinceFirstRun.Days > 30)
                    return;

            
                
                String requestId = GetRequestID();
                // Builds a comma-separated list of JSON members without enclosing braces.
                // campaignID and requestID are added only when they are non-empty. The event name
                // becomes the last key, with the event value as its string value.
                jsonString = "\"uniqueID\":\"" + PCSpeedUpFree.App.UniqueID + "\",\"productID\":" + PRODUCT_PC_SPEED_UP_FREE + ",\"version\":\"" + PCSpeedUpFree.App.Version + "\"";
                jsonString += String.IsNullOrEmpty(PCSpeedUpFree.App.CampaignID) ? "" : ",\"campaignID\":\"" + PCSpeedUpFree.App.CampaignID + "\"";
                jsonString += String.IsNullOrEmpty(requestId) ? "" : ",\"requestID\":\"" + requestId + "\"";

                jsonString += ",\"" + eventName + "\":\"" + eventValue + "\"";

                // A false return from the service proxy is turned into an exception, which is
                // logged by the catch below.
                if (!PCSpeedUpSvcProxy.Instance.Execute("HTTP.Send", out reply, jsonString))
                {
                    throw new Exception("ERROR: HTTP.Send: Execute()");
                }
                else
                {
                    // The first four bytes of the reply are read as an int error code. A reply
                    // shorter than four bytes throws and is logged.
                    error = BitConverter.ToInt32(reply, 0);
                    if (error != 0)
                        Logger.Instance.LogMessage("HTTP.Send: RetVal=" + error, Logger.MessageType.Error);
                }

            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
            }
        }

        /// <summary>
        /// Payload for CallErrorLog, passed as object so it fits the ParameterizedThreadStart
        /// overload of StartThread.
        /// </summary>
        public struct ErrorData
        {
            public string msg;
            public Exception ex;
            public String OSVersion;
          
        }
        /// <summary>
        /// Serialised on App.WebserviceLock. A gap of more than 5 minutes since the last sent
        /// report resets the counter, and each closer call adds one. Reports go out only while the
        /// counter is below 10. The first call of a burst sends at 0 and the tenth sends at 9. From
        /// the eleventh call on, nothing is sent and lastSentException stays unchanged, so the
        /// counter resets 5 minutes after the last send.
        /// </summary>
        public static void CallErrorLog(Object data)
        {
            
            try
            {
                Monitor.Enter(App.WebserviceLock);

                if ((DateTime.UtcNow - App.lastSentException).TotalMinutes > 5)
                {
                    App.SentExceptions = 0;

                }
                else
                {
                    App.SentExceptions++;
                }

                if (App.SentExceptions < 10)
                {
                    App.lastSentException = DateTime.UtcNow;
                    string msg = ((ErrorData)data).msg;
                    Exception ex = ((ErrorData)data).ex;
                    // The text holds msg, the message, the exception type and the stack trace.
                    // When present, the inner exception's message and stack are appended.
                    string exString = msg + ex.Message + System.Environment.NewLine +ex.GetType()+ System.Environment.NewLine + System.Environment.NewLine + ex.StackTrace + (ex.InnerException == null ? "" : System.Environment.NewLine + ex.InnerException.Message + System.Environment.NewLine + System.Environment.NewLine + ex.InnerException.StackTrace);

                    // A report identical to the previous one is not sent again, though it still
                    // counted toward the limit.
                    if (exString != App.lastSentExceptionData)
                    {
                        
                        App.lastSentExceptionData = exString;
                        logErrorSoapClient svc = new logErrorSoapClient();
                        svc.logErrorAsync(exString, PCSpeedUpFree.App.UniqueID, PCSpeedUpFree.App.Version+" "+((ErrorData)data).OSVersion, " ", 22);
                    }
                }
            }
            catch (Exception e)
            {
                // Recording a connection problem stops GetStartupAppsInfos and
                // GetStartupAppsDetails from calling their service.
                App.lastConnectionProblem = DateTime.UtcNow;
                Logger.Instance.LogException(e);
            }
            finally
            {
                Monitor.Exit(App.WebserviceLock);
            }
        }

        
        /// <summary>
        /// Starts a foreground thread, since new threads are not background by default. Only
        /// failures in creating or starting it are reported here, not exceptions raised inside
        /// start.
        /// </summary>
        public static void StartThread(ThreadStart start)
        {
            try
            {
                Thread newThread = new Thread(start);
                newThread.Start();
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        public static void StartThread(ParameterizedThreadStart start, object data)
        {
            try
            {
                Thread newThread = new Thread(start);
                newThread.Start(data);

            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

        /// <summary>
        /// Walks the whole sequence once, counting items.
        /// </summary>
        public static int Count(this IEnumerable<DirInfo> enumerable)
        {
            int count = 0;
            foreach (DirInfo item in enumerable)
            {
                count++;
            }
            return count;
        }


        /// <summary>
        /// Sends only when no connection problem has been recorded and apps is non-empty. Results
        /// arrive later in the completion handler. True means no exception was thrown while
        /// starting the call, not that data was received. A failure, including a null apps, records
        /// a connection problem and returns false.
        /// </summary>
        public static bool GetStartupAppsInfos(string[] apps)
        {
            bool result = true;
            try
            {

                if (App.lastConnectionProblem == DateTime.MinValue && apps.Length > 0)
                {
                    logStartupAppsServicesSoapClient startupsService = new logStartupAppsServicesSoapClient();

                    startupsService.GetStartupAppsActionInfosCompleted += new EventHandler<GetStartupAppsActionInfosCompletedEventArgs>(startupsService_GetStartupAppsActionInfosCompleted);
                    startupsService.GetStartupAppsActionInfosAsync(apps);
                }
            }
            catch (Exception e)
            {
                App.lastConnectionProblem = DateTime.UtcNow;
                Logger.Instance.LogException(e);
                result = false;
            }

            return result;
        }
        
        /// <summary>
        /// Stamps LastStartupDataCheck only when the database update succeeds. A service error is
        /// logged but does not record a connection problem.
        /// </summary>
        static void startupsService_GetStartupAppsActionInfosCompleted(object sender, GetStartupAppsActionInfosCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    if (DB.UpdateApplicationsActions(e.Result))
                    {
                        DB.SetSettingValue("LastStartupDataCheck", DateTime.UtcNow);
                    }
                }
                else
                {
                    Logger.Instance.LogException(e.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }


        /// <summary>
        /// Works like GetStartupAppsInfos but also sends App.Language. Its results are handled by
        /// the details completion handler.
        /// </summary>
        public static bool GetStartupAppsDetails(string[] apps)
        {
            bool result = true;
            try
            {

                if (App.lastConnectionProblem == DateTime.MinValue && apps.Length > 0)
                {
                    logStartupAppsServicesSoapClient startupsService = new logStartupAppsServicesSoapClient();

                    startupsService.GetStartupAppsActionDetailsCompleted += new EventHandler<GetStartupAppsActionDetailsCompletedEventArgs>(startupsService_GetStartupAppsActionDetailsCompleted);
                    startupsService.GetStartupAppsActionDetailsAsync(apps, App.Language);
                    
                }
            }
            catch (Exception e)
            {
                App.lastConnectionProblem = DateTime.UtcNow;
                Logger.Instance.LogException(e);
                result = false;
            }

            return result;
        }
        
        /// <summary>
        /// Stamps LastStartupDetailsCheck only when the database update succeeds. A service error
        /// is logged but does not record a connection problem.
        /// </summary>
        static void startupsService_GetStartupAppsActionDetailsCompleted(object sender, GetStartupAppsActionDetailsCompletedEventArgs e)
        {
            try
            {
                if (e.Error == null)
                {
                    if (DB.UpdateApplicationsDetails(e.Result))
                    {
                        DB.SetSettingValue("LastStartupDetailsCheck", DateTime.UtcNow);
                    }
                }
                else
                {
                    Logger.Instance.LogException(e.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogAndReportException(ex);
            }
        }

       
    }



}
