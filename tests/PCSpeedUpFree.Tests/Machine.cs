/*
 * Builds a throwaway machine root in the temp folder, seeds it with App.config, the install
 * registry value and an XDG Documents entry, then starts the service and web services processes
 * and waits for their ports. Tests read the DB and App.log through it and start the launcher with
 * Start, driving it over stdin through LauncherProcess. LauncherProcess gathers stdout and stderr
 * lines under one lock and follows each command with "?", whose known reply marks where that
 * command's output ends. Dispose kills every launched process tree and deletes the root. Parallel
 * tests are off because each Machine sets the process-wide PCSU_MACHINE_ROOT and uses fixed ports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PCSpeedUpFree.Tests
{
    // A temp machine root with the install key and App.config, the service and web services stand-ins started on it.
    // The test process's own PCSU_MACHINE_ROOT points here too, for the app's classes run in tests.
    public sealed class Machine : IDisposable
    {
        /// <summary>
        /// Every process Launch starts, the launcher included, so Dispose kills it even if its
        /// LauncherProcess is not disposed.
        /// </summary>
        private readonly List<Process> processes = new List<Process>();
        /// <summary>
        /// Kept apart so StopService can end only the service.
        /// </summary>
        private readonly Process service;

        public Machine()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each Machine gets its own
            // folder.
            Root = Path.Combine(Path.GetTempPath(), "pcsu-test-" + Guid.NewGuid().ToString("N"));
            try
            {
                // As the installer (run.sh): the install key points at the folder holding App.config.
                File.Copy(Path.Combine(AppContext.BaseDirectory, "App.config"), RootPath("Program Files/PC Speed Up/App.config"));
                SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Rallarix Limited\PC Speed Up", "ApplicationPath", "String", RootPath("Program Files/PC Speed Up"));
                // As run.sh: the launcher's MyDocuments (XDG user dirs) is the machine's Documents folder.
                string documents = RootPath("Users/" + Environment.UserName + "/Documents/x").TrimEnd('x', '/');
                // The Documents path above is built from ".../Documents/x" so RootPath creates
                // Documents itself, then the trailing "x" and "/" are trimmed.
                File.WriteAllText(RootPath("xdg/user-dirs.dirs"), "XDG_DOCUMENTS_DIR=\"" + documents + "\"\n");
                // Set in this process as well for app classes run here; Launch passes it to each
                // child too.
                Environment.SetEnvironmentVariable("PCSU_MACHINE_ROOT", Root);
                // Run returns only once the port accepts a connection, so the web services start
                // after the service listens.
                service = Run("PCSUService", 4522);
                Run("WebServices", 4580);
            }
            catch
            {
                // Kills whatever was already started and deletes the root before the exception
                // goes on.
                Dispose();
                throw;
            }
        }

        public string Root { get; }

        /// <summary>
        /// Creates the parent folder of the path, not the path itself, so a caller can write a file
        /// there at once.
        /// </summary>
        public string RootPath(string relative)
        {
            string path = Path.Combine(Root, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return path;
        }

        // Written as the registry stand-in keeps it: <root>/registry/<key>/<name>.value holding the kind and the data.
        public void SetValue(string keyPath, string name, string kind, string data)
        {
            // Empty segments from doubled or trailing backslashes are dropped; each segment is
            // encoded so a "/" cannot add a folder level.
            string[] parts = keyPath.Split('\\', StringSplitOptions.RemoveEmptyEntries).Select(Encode).ToArray();
            string folder = WindowsStandIn.MachineRoot.Resolve(RootPath("registry"), parts);
            Directory.CreateDirectory(folder);
            // The default value (null or empty name) is "@"; a value really named "@" becomes
            // "%40" so the two never share a file.
            string file = string.IsNullOrEmpty(name) ? "@" : name == "@" ? "%40" : Encode(name);
            File.WriteAllText(Path.Combine(folder, file + ".value"), kind + "\n" + data + "\n");
        }

        public string AppLog
        {
            get
            {
                string path = Path.Combine(Root, "Users", Environment.UserName, "Documents/PCSpeedUp/App.log");
                // Empty rather than null before the app has logged, so Contains checks just fail.
                return File.Exists(path) ? File.ReadAllText(path) : "";
            }
        }

        public string DbPath
        {
            get { return Path.Combine(Root, "ProgramData/PCSpeedUp", Environment.UserName, "PCSpeedUp.db"); }
        }

        public string Query(string sql, params object[] values)
        {
            // Null before the app has created the DB, so polling callers keep waiting instead of
            // throwing.
            if (!File.Exists(DbPath))
                return null;
            // Read-only and unpooled, so no connection is left holding the file between calls.
            using (SqliteConnection db = new SqliteConnection("Data Source=" + DbPath + ";Mode=ReadOnly;Pooling=False"))
            {
                db.Open();
                SqliteCommand command = db.CreateCommand();
                command.CommandText = sql;
                // Values bind as @p0, @p1 and so on, in order.
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                using (SqliteDataReader reader = command.ExecuteReader())
                    return reader.Read() && !reader.IsDBNull(0) ? Convert.ToString(reader.GetValue(0), CultureInfo.InvariantCulture) : null;
            }
        }

        public void StopService()
        {
            service.Kill(true);
            service.WaitForExit();
        }

        public LauncherProcess Start()
        {
            return new LauncherProcess(Launch("sllauncher", null));
        }

        public void Dispose()
        {
            foreach (Process process in processes)
            {
                // Waiting for each exit before deleting the root lets the processes let go of
                // their files.
                process.Kill(true);
                process.WaitForExit();
                process.Dispose();
            }
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }

        private static string Encode(string name)
        {
            // "%" is escaped first so the "%2F" added for "/" is not escaped again: "a/b%" becomes
            // "a%2Fb%25".
            return name.Replace("%", "%25").Replace("/", "%2F");
        }

        // `dotnet <name>.dll` from the test output folder on this root; output to log, else redirected with stdin.
        private Process Launch(string name, string log)
        {
            ProcessStartInfo info = new ProcessStartInfo("sh") { RedirectStandardInput = log == null, RedirectStandardOutput = log == null, RedirectStandardError = log == null };
            info.ArgumentList.Add("-c");
            // sh gets the dll as $0 and the log as $1; exec makes dotnet take the shell's process,
            // so killing it ends the program.
            info.ArgumentList.Add(log == null ? "exec dotnet \"$0\"" : "exec dotnet \"$0\" > \"$1\" 2>&1");
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, name + ".dll"));
            info.ArgumentList.Add(log ?? "");
            info.Environment["PCSU_MACHINE_ROOT"] = Root;
            info.Environment["XDG_CONFIG_HOME"] = Path.Combine(Root, "xdg");
            Process process = Process.Start(info);
            processes.Add(process);
            return process;
        }

        // Starts a stand-in and waits until it listens on port.
        private Process Run(string name, int port)
        {
            string log = Path.Combine(Root, name + ".log");
            Process process = Launch(name, log);
            // Tries the port every 100 ms while the process is still running.
            for (DateTime end = DateTime.Now.AddSeconds(30); !process.HasExited; Thread.Sleep(100))
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return process;
                }
                catch (SocketException) when (DateTime.Now < end)
                {
                }
            }
            // Reached when the process exits before it listens; its log goes into the message.
            throw new InvalidOperationException(name + " exited: " + File.ReadAllText(log));
        }
    }

    public sealed class LauncherProcess : IDisposable
    {
        // The launcher's answer to an unknown command ("?"), sent after each command to know its output is complete.
        private const string Marker = "commands: show | click NAME [X Y] | select NAME INDEX | quit";
        private readonly Process process;
        private readonly List<string> lines = new List<string>();
        /// <summary>
        /// Output streams not yet at their end; when both have closed, Send stops waiting for the
        /// marker.
        /// </summary>
        private int open = 2;

        internal LauncherProcess(Process process)
        {
            this.process = process;
            process.OutputDataReceived += Received;
            process.ErrorDataReceived += Received;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Output
        {
            get { lock (lines) return string.Join("\n", lines); }
        }

        public string Show()
        {
            return Send("show");
        }

        public void Click(string name, double? x = null, double? y = null)
        {
            // Invariant culture writes 1.5 rather than "1,5"; y is sent only when x is given.
            Assert.DoesNotContain("no such element", Send("click " + name + (x == null ? "" : string.Format(CultureInfo.InvariantCulture, " {0} {1}", x, y))));
        }

        public void Select(string name, int index)
        {
            Assert.DoesNotContain("no such element", Send("select " + name + " " + index));
        }

        public string WaitFor(string text, int seconds = 30)
        {
            string shown = "";
            for (DateTime end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end && !process.HasExited; Thread.Sleep(200))
            {
                shown = Show();
                if (shown.Contains(text))
                    return shown;
            }
            // Assert.Fail throws, so the return after it is never reached.
            Assert.Fail("\"" + text + "\" not shown in " + seconds + "s; last show:\n" + shown + "\noutput:\n" + Output);
            return null;
        }

        public bool Quit(int seconds = 30)
        {
            // Once the launcher has exited its stdin is not written, and the call just waits for
            // the exit.
            if (!process.HasExited)
                process.StandardInput.WriteLine("quit");
            return process.WaitForExit(seconds * 1000);
        }

        public void Dispose()
        {
            process.Kill(true);
        }

        private void Received(object sender, DataReceivedEventArgs e)
        {
            lock (lines)
            {
                if (e.Data == null)
                    open--;
                else
                    lines.Add(e.Data);
                // Wakes a Send that is blocked in Monitor.Wait on the same list.
                Monitor.PulseAll(lines);
            }
        }

        // Sends a command and the marker; returns what the command printed (up to the exit if the launcher ends).
        private string Send(string command)
        {
            lock (lines)
            {
                // Lines already collected belong to earlier commands and are left out.
                int start = lines.Count;
                if (!process.HasExited)
                    process.StandardInput.WriteLine(command + "\n?");
                // Wait gives up the lock so Received can add lines; the one-second wake checks the
                // 60-second deadline.
                for (DateTime end = DateTime.Now.AddSeconds(60); lines.IndexOf(Marker, start) < 0 && open > 0 && DateTime.Now < end; )
                    Monitor.Wait(lines, 1000);
                int stop = lines.IndexOf(Marker, start);
                return string.Join("\n", lines.Skip(start).Take((stop < 0 ? lines.Count : stop) - start));
            }
        }
    }
}
