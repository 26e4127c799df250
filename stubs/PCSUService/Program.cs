// Stand-in for PCSUService.exe, the product's Windows service, as its client PCSpeedUpSvcProxy (src/PCSpeedUp/Misc/Logger.cs)
// speaks to it on 127.0.0.1:4522 (port: first argument or PCSU_SERVICE_PORT): the app's SQL on a real SQLite database,
// registry store and file writes, processes, usage events, the toolbar blocker and the boot record.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;
using WindowsStandIn;

namespace PCSUService
{
    public static class Program
    {
        private const int StillActive = 259;

        // One request or background pass at a time; the opened DB outlives connections, as the client never re-sends Initialize.
        private static readonly object gate = new object();
        private static SqliteConnection db;
        private static string dataFolder;
        private static bool blocking;
        private static bool bootRecorded;
        private static readonly Dictionary<int, Process> processes = new Dictionary<int, Process>();
        private static readonly Dictionary<int, StringBuilder> outputs = new Dictionary<int, StringBuilder>();

        [DllImport("libc", SetLastError = true)]
        private static extern int kill(int pid, int signal);

        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : System.Environment.GetEnvironmentVariable("PCSU_SERVICE_PORT");
            TcpListener listener = new TcpListener(IPAddress.Loopback, string.IsNullOrEmpty(port) ? 4522 : int.Parse(port));
            listener.Start();
            Console.WriteLine("PCSUService listening on " + listener.LocalEndpoint + ", machine root " + MachineRoot.Path);
            new Thread(Background) { IsBackground = true }.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        // Request: Int32 LE byte count, then UTF-16LE "Command^^^arg^^^arg". Reply: Int32 LE (4 + payload length) and the payload, in one write.
        private static void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    byte[] header = new byte[4];
                    while (stream.ReadAtLeast(header, 4, false) == 4)
                    {
                        byte[] text = new byte[BitConverter.ToInt32(header, 0)];
                        if (stream.ReadAtLeast(text, text.Length, false) != text.Length)
                        {
                            break;
                        }
                        byte[] payload;
                        lock (gate)
                        {
                            payload = Handle(Encoding.Unicode.GetString(text));
                        }
                        byte[] reply = new byte[4 + payload.Length];
                        BitConverter.GetBytes(reply.Length).CopyTo(reply, 0);
                        payload.CopyTo(reply, 4);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        // Arguments are split on "^^^" keeping empty ones; the SQL and JSON commands take everything after the first "^^^".
        // Any failure answers Int32 -1, Int32 byte count, UTF-16 message: every caller reads that as an error.
        private static byte[] Handle(string message)
        {
            int sep = message.IndexOf("^^^", StringComparison.Ordinal);
            string command = sep < 0 ? message : message.Substring(0, sep);
            string rest = sep < 0 ? "" : message.Substring(sep + 3);
            string[] a = sep < 0 ? new string[0] : rest.Split("^^^");
            try
            {
                switch (command)
                {
                    case "Initialize":
                        Initialize(a[0], a[1]);
                        return Pack(1);
                    case "DB.ExecuteNonQuery":
                        Query(rest, out _);
                        return Pack(1);
                    case "DB.ExecuteScalar":
                        List<string[]> rows = Query(rest, out _);
                        string value = rows == null || rows.Count == 0 ? null : rows[0][0];
                        return value == null ? Pack(1, 5) : Pack(1, 3, value);
                    case "DB.ExecuteReader":
                        return Reader(rest);
                    case "IOHelper.FileCopy":
                        File.Copy(RealPath(a[0]), RealPath(a[1]), bool.Parse(a[2]));
                        return Pack(0);
                    case "IOHelper.Delete":
                        string path = RealPath(a[0]);
                        if (Directory.Exists(path))
                        {
                            Directory.Delete(path, true);
                        }
                        else if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        return Pack(0);
                    case "RegistryHelper.SetValue":
                        int kind = int.Parse(a[3]);
                        byte[] data = Convert.FromBase64String(a[4]);
                        if (kind == 1 || kind == 2 || kind == 7)
                        {
                            Array.Resize(ref data, data.Length + 2);   // strings are kept with their UTF-16 NUL, as Windows keeps them
                        }
                        RegistryStore.SetValue(Key(a[0], a[1]), a[2], kind, data);
                        return Pack(0L);
                    case "RegistryHelper.CreateKey":
                        RegistryStore.CreateKey(Key(a[0], a[1] + a[2]));
                        return Pack(0L);
                    case "RegistryHelper.DeleteKey":
                        return Pack(RegistryStore.DeleteKey(Key(a[0], a[1] + a[2])) ? 0L : 2L);   // 2 = ERROR_FILE_NOT_FOUND
                    case "RegistryHelper.DeleteValue":
                        return Pack(RegistryStore.DeleteValue(Key(a[0], a[1]), a[2]) ? 0L : 2L);
                    case "ToolbarBlocker.Start":
                    case "ToolbarBlocker.Stop":
                        blocking = command == "ToolbarBlocker.Start";
                        return Pack(0);
                    case "HTTP.Send":
                        // One event a line, as the JSON object the real service posted.
                        string json = "{\"time\":\"" + DateTime.UtcNow.ToString("o") + "\"," + rest.Replace("\r", "\\r").Replace("\n", "\\n") + "}\n";
                        File.AppendAllText(Path.Combine(Folder(), "Events.log"), json);
                        return Pack(0);
                    case "Process.Start":
                        return StartProcess(a);
                    case "Process.HasExited":
                        Process process = processes[int.Parse(a[0])];
                        return Pack(process.HasExited ? process.ExitCode : StillActive, Output(process));
                    case "Process.Terminate":
                        processes[int.Parse(a[0])].Kill(true);
                        return Pack(0);
                    case "Process.Stop":
                        return Pack(kill(processes[int.Parse(a[0])].Id, 15));   // SIGTERM
                    default:
                        throw new InvalidOperationException("Unknown command: " + command);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(command + ": " + e.Message);
                return Pack(-1, e.Message);
            }
        }

        // Int32 and Int64 little-endian, strings as Int32 byte count + UTF-16LE, null as byte count -1.
        private static byte[] Pack(params object[] items)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            foreach (object item in items)
            {
                if (item is int)
                {
                    writer.Write((int)item);
                }
                else if (item is long)
                {
                    writer.Write((long)item);
                }
                else if (item == null)
                {
                    writer.Write(-1);
                }
                else
                {
                    byte[] bytes = Encoding.Unicode.GetBytes((string)item);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                }
            }
            return stream.ToArray();
        }

        // The real service kept one database per user; here it is <root>/ProgramData/PCSpeedUp/<user>/PCSpeedUp.db, user being the
        // last part of homePath (\Users\bob), else of personalPath's parent (.../bob/Documents), with Events.log beside it.
        private static void Initialize(string homePath, string personalPath)
        {
            string user = LastPart(homePath) ?? LastPart(Path.GetDirectoryName(personalPath.Replace('\\', '/'))) ?? "Default";
            string folder = MachineRoot.Resolve(MachineRoot.Path, new[] { "ProgramData", "PCSpeedUp", user });
            if (db != null && folder == dataFolder)
            {
                return;
            }
            Directory.CreateDirectory(folder);
            SqliteConnection connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(folder, "PCSpeedUp.db") }.ToString());
            connection.Open();
            if (db != null)
            {
                db.Dispose();
            }
            db = connection;
            dataFolder = folder;
            bootRecorded = false;
            blocking = Setting("ToolbarBlocker") == "Start";   // the blocker stays on across service restarts
        }

        private static string LastPart(string path)
        {
            string[] parts = (path ?? "").Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 0 ? parts[parts.Length - 1] : null;
        }

        private static string Folder()
        {
            if (db == null)
            {
                throw new InvalidOperationException("Initialize has not been called");
            }
            return dataFolder;
        }

        // Runs the statements of sql in order on the one connection, stopping at the first error. Returns the rows of the last
        // statement that returns rows (null if none), every value as SQLite's own text (sqlite3_column_text).
        private static List<string[]> Query(string sql, out string[] names, params object[] values)
        {
            Folder();
            names = null;
            List<string[]> rows = null;
            if (string.IsNullOrWhiteSpace(sql))
            {
                return null;
            }
            using (SqliteCommand command = new SqliteCommand(sql, db))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount == 0)
                        {
                            continue;
                        }
                        names = new string[reader.FieldCount];
                        for (int i = 0; i < names.Length; i++)
                        {
                            names[i] = reader.GetName(i);
                        }
                        rows = new List<string[]>();
                        while (reader.Read())
                        {
                            string[] row = new string[names.Length];
                            for (int i = 0; i < row.Length; i++)
                            {
                                row[i] = reader.IsDBNull(i) ? null : reader.GetString(i);
                            }
                            rows.Add(row);
                        }
                    }
                    while (reader.NextResult());
                }
            }
            return rows;
        }

        // 1, rows, columns; when there are rows: the payload length, the column names, then the values row by row.
        private static byte[] Reader(string sql)
        {
            List<string[]> rows = Query(sql, out string[] names);
            if (rows == null || rows.Count == 0)
            {
                return Pack(1, 0, names == null ? 0 : names.Length);
            }
            List<object> items = new List<object> { 1, rows.Count, names.Length, 0 };
            items.AddRange(names);
            foreach (string[] row in rows)
            {
                items.AddRange(row);
            }
            byte[] payload = Pack(items.ToArray());
            BitConverter.GetBytes(payload.Length).CopyTo(payload, 12);
            return payload;
        }

        private static string Setting(string name)
        {
            try
            {
                List<string[]> rows = Query("SELECT Value FROM Settings WHERE Name=@p0;", out _, name);
                return rows.Count > 0 ? rows[0][0] : null;
            }
            catch (SqliteException)
            {
                return null;   // no Settings table yet
            }
        }

        private static string Key(string hive, string subKey)
        {
            subKey = subKey.Trim('\\');
            return subKey == "" ? hive : hive + "\\" + subKey;
        }

        // Paths match without regard to case, as on Windows (the app stores some lower-cased); backslashes are separators.
        private static string RealPath(string path)
        {
            path = path.Replace('\\', '/');
            return MachineRoot.Resolve(path.StartsWith("/") ? "/" : ".", path.Split('/', StringSplitOptions.RemoveEmptyEntries));
        }

        // Process.Start(fileName, arguments, createNoWindow, redirectStandardOutput, useShellExecute, milliseconds): an empty fileName
        // means arguments is the whole command line. Waits up to milliseconds; answers pid and the output so far.
        private static byte[] StartProcess(string[] a)
        {
            string fileName = a[0];
            string arguments = a[1];
            if (fileName == "")
            {
                string line = arguments.Trim();
                int end = line.StartsWith("\"") ? line.IndexOf('"', 1) + 1 : line.IndexOf(' ');
                if (end <= 0)
                {
                    end = line.Length;
                }
                fileName = line.Substring(0, end).Trim('"');
                arguments = line.Substring(end).Trim();
            }
            if (fileName.Contains('/') || fileName.Contains('\\'))
            {
                fileName = RealPath(fileName);
            }
            Process process = new Process();
            process.StartInfo = new ProcessStartInfo(fileName, arguments) { CreateNoWindow = bool.Parse(a[2]), RedirectStandardOutput = bool.Parse(a[3]), UseShellExecute = false };
            StringBuilder output = new StringBuilder();
            process.OutputDataReceived += (sender, e) =>
            {
                lock (output)
                {
                    if (e.Data != null)
                    {
                        output.AppendLine(e.Data);
                    }
                }
            };
            process.Start();
            if (process.StartInfo.RedirectStandardOutput)
            {
                process.BeginOutputReadLine();
            }
            processes[process.Id] = process;
            outputs[process.Id] = output;
            process.WaitForExit(int.Parse(a[5]));
            return Pack(process.Id, Output(process));
        }

        private static string Output(Process process)
        {
            if (process.HasExited)
            {
                process.WaitForExit();   // the rest of the output
            }
            StringBuilder output = outputs[process.Id];
            lock (output)
            {
                return output.ToString();
            }
        }

        // Once a second: the toolbar blocker while it is on, and the boot record while MeasureBoottime is True.
        private static void Background()
        {
            while (true)
            {
                Thread.Sleep(1000);
                lock (gate)
                {
                    try
                    {
                        if (db != null && blocking)
                        {
                            BlockToolbars();
                        }
                        if (db != null && !bootRecorded && Setting("MeasureBoottime") == bool.TrueString)
                        {
                            RecordBoot();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("Background: " + e.Message);
                    }
                }
            }
        }

        // Removes the registry entries of the BLToolbars add-ons (WebBrowser 1 IE, 2 Firefox, 3 Chrome) where ToolbarsScanner looks
        // for them: a key, a "key;value", and for IE the key's id as a value of the IE Toolbar key; "{0}" is "" or "Wow6432Node\".
        // Each toolbar removed in a pass adds 1 to the ToolbarsBlocked setting.
        private static void BlockToolbars()
        {
            HashSet<string> blocked = new HashSet<string>();
            foreach (string[] row in Query("SELECT Name, WebBrowser, Location FROM BLToolbars WHERE WebBrowser IN ('1', '2', '3');", out _))
            {
                foreach (string bit64 in new[] { "", "Wow6432Node\\" })
                {
                    string[] keyValue = row[2].Replace("{0}", bit64).Split(';');
                    bool removed;
                    if (keyValue.Length == 2)
                    {
                        removed = RegistryStore.DeleteValue(keyValue[0], keyValue[1]);
                    }
                    else if (keyValue[0].StartsWith("HKEY_", StringComparison.OrdinalIgnoreCase))
                    {
                        removed = RegistryStore.DeleteKey(keyValue[0]);
                        if (row[1] == "1")
                        {
                            removed |= RegistryStore.DeleteValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\" + bit64 + "Microsoft\\Internet Explorer\\Toolbar", LastPart(keyValue[0]));
                        }
                    }
                    else
                    {
                        continue;   // a Firefox add-on file, not a registry entry
                    }
                    if (removed && blocked.Add(row[0]))
                    {
                        Console.WriteLine("ToolbarBlocker: removed " + row[0]);
                    }
                }
            }
            if (blocked.Count > 0)
            {
                Query("INSERT OR REPLACE INTO Settings(Name, Value) VALUES('ToolbarsBlocked', IFNULL((SELECT CAST(Value AS INTEGER) FROM Settings WHERE Name='ToolbarsBlocked'), 0) + @p0);", out _, blocked.Count);
            }
        }

        // The real service timed each boot until the machine went idle. Here the current boot (btime in /proc/stat) is recorded
        // once, idle being now and UptimeAtIdle the uptime (/proc/uptime); with no separate logon stage, LoginToIdle and
        // WinlogonToIdle are the uptime too, and there is no ReadyBoost cache (USBCacheActive 0).
        private static void RecordBoot()
        {
            long btime = 0;
            foreach (string line in File.ReadLines("/proc/stat"))
            {
                if (line.StartsWith("btime "))
                {
                    btime = long.Parse(line.Substring(6));
                }
            }
            double uptime = Math.Round(double.Parse(File.ReadAllText("/proc/uptime").Split(' ')[0], CultureInfo.InvariantCulture), 1);
            DateTime boot = DateTimeOffset.FromUnixTimeSeconds(btime).LocalDateTime;
            if (Query("SELECT ID FROM Boots WHERE Idle >= @p0;", out _, boot.ToString("yyyyMMddHHmmss")).Count == 0)
            {
                Query("INSERT INTO Boots(Idle, LoginToIdle, WinlogonToIdle, UptimeAtIdle, USBCacheActive) VALUES(@p0, @p1, @p1, @p1, 0);", out _,
                    boot.AddSeconds(uptime).ToString("yyyyMMddHHmmss"), uptime);
                Console.WriteLine("Boot recorded: uptime at idle " + uptime.ToString(CultureInfo.InvariantCulture) + " s");
            }
            bootRecorded = true;
        }
    }
}
