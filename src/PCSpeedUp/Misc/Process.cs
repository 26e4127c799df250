/*
 * Gives a process API whose actions run through the service proxy as named methods.
 * ProcessStartInfo holds the settings that Start sends, and Start stores the returned id and
 * output. Stop, Terminate and HasExited send that id, so Start must run first; before it the id is
 * -1. HasExited polls until the exit code is no longer STILL_ACTIVE, then caches true and sets
 * ExitCode. A failed proxy call throws, while a nonzero status from Stop or Terminate is only
 * logged.
 */
using System;

namespace PCSpeedUp.Misc
{
    /// <summary>
    /// Plain holder of start settings; strings default to null and flags to false until set.
    /// </summary>
    public sealed class ProcessStartInfo
    {
        private string fileName;
        private string arguments;
        private bool createNoWindow;
        private bool useShellExecute;
        private bool redirectStandardOutput;

        public ProcessStartInfo() { }
        public ProcessStartInfo(string fileName) { this.fileName = fileName; }
        public ProcessStartInfo(string fileName, string arguments)
        {
            this.fileName = fileName;
            this.arguments = arguments;
        }

        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public string Arguments
        {
            get { return arguments; }
            set { arguments = value; }
        }

        public bool CreateNoWindow
        {
            get { return createNoWindow; }
            set { createNoWindow = value; }
        }

        public bool UseShellExecute
        {
            get { return useShellExecute; }
            set { useShellExecute = value; }
        }

        public bool RedirectStandardOutput
        {
            get { return redirectStandardOutput; }
            set { redirectStandardOutput = value; }
        }
    }

    public class Process
    {
        private ProcessStartInfo startInfo;
        private string stdOutput;

        private int id;
        private int exitCode;
        private bool hasExited;
        public Process()
        {
            startInfo = new ProcessStartInfo();
            exitCode = 0;
            hasExited = false;
            // -1 marks a process that was never started and is sent as is if Stop, Terminate or
            // HasExited run before Start.
            id = -1;
            stdOutput = string.Empty;
        }

        #region Properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public int ExitCode
        {
            get { return exitCode; }
            set { exitCode = value; }
        }

        /// <summary>
        /// Once true, the getter returns without calling the service again. Each false result makes
        /// a new call and replaces StandardOutput with the output returned, so polling also
        /// refreshes the output.
        /// </summary>
        public bool HasExited
        {
            get
            {
                if (hasExited)
                    return true;

                byte[] response = null;
                // Method=Process.HasExited, ID=pid
                if (!PCSpeedUpSvcProxy.Instance.Execute(
                     "Process.HasExited", out response, id))
                {
                    throw new Exception("ERROR: Process.HasExisted: Execute()");
                }

                int processExitCode = BitConverter.ToInt32(response, 0);
                if (processExitCode == Constants.STILL_ACTIVE)
                {   // The process has not exited
                    hasExited = false;
                }
                else
                {
                    hasExited = true;
                    // ExitCode changes only here, so it keeps its old value, 0 at first, until the
                    // process is seen to exit.
                    ExitCode = processExitCode;
                }

                // Get standard output
                int outputLength = BitConverter.ToInt32(response, 4);
                // The int32 at offset 4 is a byte count of UTF-16 text, so 10 bytes give 5
                // characters.
                stdOutput = System.Text.Encoding.Unicode.GetString(response, 8, outputLength);

                return hasExited;
            }
        }

        public ProcessStartInfo StartInfo
        {
            get { return startInfo; }
        }

        public string StandardOutput
        {
            get { return stdOutput; }
        }
        #endregion Properties

        /// <summary>
        /// A status of 0 counts as success, and any other value is logged as an error rather than
        /// thrown.
        /// </summary>
        public void Stop()
        {
            byte[] response = null;
            // Method=Process.Stop, ID=pid
            if (!PCSpeedUpSvcProxy.Instance.Execute(
                    "Process.Stop", out response, id))
            {
                throw new Exception("ERROR: Process.Stop: Execute()");
            }

            int retValue = BitConverter.ToInt32(response, 0);
            if (retValue != 0)
            {
                Logger.Instance.LogMessage("Process.Stop: RetVal=" + retValue, Logger.MessageType.Error);
            }
        }

        /// <summary>
        /// Same protocol as Stop: 0 is success, and any other status is logged, not thrown.
        /// </summary>
        public void Terminate()
        {
            byte[] response = null;
            // Method=Process.Terminate, ID=pid
            if (!PCSpeedUpSvcProxy.Instance.Execute(
                    "Process.Terminate", out response, id))
            {
                throw new Exception("ERROR: Process.Terminate: Execute()");
            }

            int retValue = BitConverter.ToInt32(response, 0);
            if (retValue != 0)
            {
                Logger.Instance.LogMessage("Process.Terminate: RetVal=" + retValue, Logger.MessageType.Error);
            }
        }

        /// <summary>
        /// The argument order must match what the service reads: file name, arguments, no-window,
        /// redirect-output, shell-execute, then milliseconds unchanged.
        /// </summary>
        public void Start(int milliseconds)
        {
            // Cleared so that HasExited asks the service about the new run instead of returning a
            // cached true from an earlier one; ExitCode is not reset here.
            hasExited = false;

            byte[] response = null;
            // Method=Process.Start, fileName, args, cnw, rso, uso, ms
            if (!PCSpeedUpSvcProxy.Instance.Execute(
                    "Process.Start", 
                    out response,
                    startInfo.FileName,
                    startInfo.Arguments,
                    startInfo.CreateNoWindow,
                    startInfo.RedirectStandardOutput,
                    startInfo.UseShellExecute,
                    milliseconds))
            {
                throw new Exception("ERROR: Process.Start(): Execute()");
            }

            // pid, stdoutputbuffer
            id = BitConverter.ToInt32(response, 0);

            // Get standard output
            int outputLength = BitConverter.ToInt32(response, 4);
            stdOutput = System.Text.Encoding.Unicode.GetString(response, 8, outputLength);

            // Lower-casing makes the match case-insensitive, and any path that ends with that name
            // is skipped.
            if (!startInfo.FileName.ToLower().EndsWith("pcsuucc.exe"))
            {   // ucc tool is executed quite often so no need to log it
                string logMsg = string.Format("Process '{0}' started with params: {1}; id returned={2}",
                    startInfo.FileName, startInfo.Arguments, id);
                Logger.Instance.LogMessage(logMsg, Logger.MessageType.Info);
            }
        }
    }
}
