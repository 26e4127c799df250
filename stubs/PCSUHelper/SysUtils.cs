// Stand-in for the PCSU.SysUtils automation object: this machine's file system (paths matched as Windows does),
// shell links, environment, special folders and system counters (from /proc).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using WindowsStandIn;

namespace PCSUHelper
{
    /// <summary>
    /// Serves file, shell link, environment and system queries on this machine, passing each
    /// Windows-style path through MachineRoot.ResolvePath and using the path as given when that
    /// throws. Many failures come back as "", 0 or -1 rather than as exceptions. FileOpen keeps one
    /// StreamWriter per resolved path in a shared, locked table that FileWriteLine, FileFlush and
    /// FileClose look up, so those answer 0 until FileOpen has run for that path, and opening the
    /// same path again disposes the earlier writer. Shell links are parsed from their raw bytes,
    /// and the memory, CPU and network counters are read from /proc.
    /// </summary>
    [ProgId("PCSU.SysUtils")]
    public class SysUtils : IDisposable
    {
        // Files opened by FileOpen, by resolved path.
        static readonly Dictionary<string, StreamWriter> openFiles = new Dictionary<string, StreamWriter>();

        public bool IsActive()
        {
            return true;
        }

        public bool DirectoryExists(string path)
        {
            return Directory.Exists(Resolve(path));
        }

        public bool CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(Resolve(path));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool FileExists(string path)
        {
            return File.Exists(Resolve(path));
        }

        public string ExpandEnvironmentVariables(string text)
        {
            return MachineRoot.ExpandVariables(text);
        }

        public string GetFolderPath(string name)
        {
            return MachineRoot.GetFolderPath(name) ?? "";
        }

        // The whole text of the file, "" when it cannot be read.
        public string ReadLines(string path)
        {
            try
            {
                return File.ReadAllText(Resolve(path));
            }
            catch (Exception)
            {
                return "";
            }
        }

        public void FileAppendLine(string path, string text)
        {
            File.AppendAllText(Resolve(path), text);
        }

        // FileOpen/FileWriteLine/FileFlush/FileClose: 1 = done, 0 = failed.
        public int FileOpen(string path, bool append)
        {
            return OnFile(path, true, w => { }, append);
        }

        public int FileWriteLine(string path, string text)
        {
            return OnFile(path, false, w => w.Write(text));
        }

        public int FileFlush(string path)
        {
            return OnFile(path, false, w => w.Flush());
        }

        public int FileClose(string path)
        {
            return OnFile(path, false, w => { w.Dispose(); openFiles.Remove(Resolve(path)); });
        }

        // Non-zero = copied.
        public int FileCopy(string source, string destination, bool overwrite)
        {
            try
            {
                File.Copy(Resolve(source), Resolve(destination), overwrite);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        // Deletes a file or a whole folder; non-zero = deleted, 0 = failed or absent.
        public int DirectoryOrFileDelete(string path)
        {
            try
            {
                string full = Resolve(path);
                if (Directory.Exists(full))
                {
                    Directory.Delete(full, true);
                }
                else if (File.Exists(full))
                {
                    File.Delete(full);
                }
                else
                {
                    return 0;
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public long GetFileLength(string path)
        {
            string full = Resolve(path);
            return File.Exists(full) ? new FileInfo(full).Length : -1;
        }

        // language^^^fileVersion^^^fileDescription^^^productName^^^productVersion^^^companyName^^^comments as far as
        // .NET reads them on Linux (managed assemblies; empty fields otherwise); "" for a missing file.
        public string GetFileVersionInfo(string path)
        {
            string full = Resolve(path);
            if (!File.Exists(full))
            {
                return "";
            }
            System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(full);
            return string.Join("^^^", info.Language, info.FileVersion, info.FileDescription, info.ProductName, info.ProductVersion, info.CompanyName, info.Comments);
        }

        // MD5 of the content as upper-case hex; "" when unreadable.
        public string GetFileHash(string path)
        {
            try
            {
                using (FileStream stream = File.OpenRead(Resolve(path)))
                {
                    return Convert.ToHexString(MD5.HashData(stream));
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        public string GetLinkPath(string path)
        {
            return ReadLink(path)[0];
        }

        public string GetLinkArguments(string path)
        {
            return ReadLink(path)[1];
        }

        public string GetLinkDescription(string path)
        {
            return ReadLink(path)[2];
        }

        // Full paths each followed by '|'; "" when none or the folder is missing.
        public string EnumerateFiles(string path, string pattern, int recursive)
        {
            return Enumerate(path, dir => Directory.EnumerateFiles(dir, pattern, Options(recursive)));
        }

        public string EnumerateDirectories(string path, string pattern, int recursive)
        {
            return Enumerate(path, dir => Directory.EnumerateDirectories(dir, pattern, Options(recursive)));
        }

        // "totalPhys|availPhys" in bytes.
        public string GlobalMemoryStatus()
        {
            Dictionary<string, ulong> info = File.ReadAllLines("/proc/meminfo").Select(l => l.Split(':'))
                .ToDictionary(p => p[0], p => ulong.Parse(p[1].Trim().Split(' ')[0]) * 1024);
            return info["MemTotal"] + "|" + info["MemAvailable"];
        }

        // "idle|kernel|user" since boot in 100-ns units, kernel including idle (as GetSystemTimes); USER_HZ is 100.
        public string GetSystemTimesEx()
        {
            ulong[] t = File.ReadLines("/proc/stat").First(l => l.StartsWith("cpu ")).Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Skip(1).Select(ulong.Parse).Concat(new ulong[8]).Select(v => v * 100000).ToArray();
            ulong idle = t[3] + t[4];
            return idle + "|" + (idle + t[2] + t[5] + t[6] + t[7]) + "|" + (t[0] + t[1]);
        }

        // Bytes received plus sent since boot over all interfaces but loopback.
        public string GetNetworkUsage()
        {
            ulong total = 0;
            foreach (string line in File.ReadLines("/proc/net/dev").Skip(2))
            {
                string[] parts = line.Split(':');
                string[] fields = parts[1].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts[0].Trim() != "lo")
                {
                    total += ulong.Parse(fields[0]) + ulong.Parse(fields[8]);
                }
            }
            return total.ToString();
        }

        public bool Is64BitOS()
        {
            return System.Environment.Is64BitOperatingSystem;
        }

        // The file in the given ';'-separated folders, else in the current folder and PATH; "" when not found.
        public string SearchPath(string path, string fileName)
        {
            string folders = string.IsNullOrEmpty(path) ? Directory.GetCurrentDirectory() + ";" + MachineRoot.GetVariable("PATH") : path;
            foreach (string folder in folders.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                string full = Resolve(Path.Combine(folder.Replace('\\', '/'), (fileName ?? "").Replace('\\', '/')));
                if (File.Exists(full))
                {
                    return full;
                }
            }
            return "";
        }

        public string PathUnquoteSpaces(string path)
        {
            return path.Length > 1 && path.StartsWith('"') && path.EndsWith('"') ? path.Substring(1, path.Length - 2) : path;
        }

        // "file,index" -> "file".
        public string PathParseIconLocation(string path)
        {
            int comma = path.LastIndexOf(',');
            int index;
            return comma >= 0 && int.TryParse(path.Substring(comma + 1).Trim(), out index) ? path.Substring(0, comma) : path;
        }

        // The mount point holding the path ("" for a relative path).
        public string PathStripToRoot(string path)
        {
            string full = Resolve(path);
            if (full == null || !full.StartsWith('/'))
            {
                return "";
            }
            string root = "/";
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string mount = drive.Name.TrimEnd('/');
                if ((full == mount || full.StartsWith(mount + "/")) && drive.Name.Length > root.Length)
                {
                    root = drive.Name;
                }
            }
            return root;
        }

        // Win32 DRIVE_* (same numbers as System.IO.DriveType): 1 = no such root.
        public int GetDriveType(string root)
        {
            string full = Resolve(root);
            return Directory.Exists(full) ? (int)new DriveInfo(full).DriveType : 1;
        }

        public void Dispose()
        {
        }

        static string Resolve(string path)
        {
            try
            {
                return MachineRoot.ResolvePath(path);
            }
            catch (Exception)
            {
                return path;
            }
        }

        static EnumerationOptions Options(int recursive)
        {
            return new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive, MatchType = MatchType.Win32, RecurseSubdirectories = recursive != 0, AttributesToSkip = 0 };
        }

        static string Enumerate(string path, Func<string, IEnumerable<string>> list)
        {
            try
            {
                return string.Concat(list(Resolve(path)).Select(p => p + "|"));
            }
            catch (Exception)
            {
                return "";
            }
        }

        static int OnFile(string path, bool open, Action<StreamWriter> action, bool append = false)
        {
            string full = Resolve(path);
            lock (openFiles)
            {
                try
                {
                    StreamWriter writer;
                    if (open)
                    {
                        if (openFiles.TryGetValue(full, out writer))
                        {
                            writer.Dispose();
                        }
                        openFiles[full] = new StreamWriter(full, append);
                    }
                    else if (openFiles.TryGetValue(full, out writer))
                    {
                        action(writer);
                    }
                    else
                    {
                        return 0;
                    }
                    return 1;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        // Shell link (MS-SHLLINK): { target (LinkInfo LocalBasePath + CommonPathSuffix, else RELATIVE_PATH), arguments, description }.
        static string[] ReadLink(string path)
        {
            string[] result = { "", "", "" };
            try
            {
                string file = Resolve(path);
                byte[] b = File.ReadAllBytes(file);
                int flags = BitConverter.ToInt32(b, 0x14);
                int pos = 0x4C;
                if ((flags & 0x1) != 0)
                {
                    pos += 2 + BitConverter.ToUInt16(b, pos);
                }
                if ((flags & 0x2) != 0)
                {
                    int headerSize = BitConverter.ToInt32(b, pos + 4);
                    if ((BitConverter.ToInt32(b, pos + 8) & 0x1) != 0)
                    {
                        result[0] = headerSize >= 0x24
                            ? Unicode(b, pos + BitConverter.ToInt32(b, pos + 0x1C)) + Unicode(b, pos + BitConverter.ToInt32(b, pos + 0x20))
                            : Ansi(b, pos + BitConverter.ToInt32(b, pos + 0x10)) + Ansi(b, pos + BitConverter.ToInt32(b, pos + 0x18));
                    }
                    pos += BitConverter.ToInt32(b, pos);
                }
                // StringData: NAME_STRING, RELATIVE_PATH, WORKING_DIR, COMMAND_LINE_ARGUMENTS, ICON_LOCATION.
                string[] strings = new string[5];
                bool unicode = (flags & 0x80) != 0;
                for (int i = 0; i < 5; i++)
                {
                    if ((flags & (0x4 << i)) != 0)
                    {
                        int length = BitConverter.ToUInt16(b, pos) * (unicode ? 2 : 1);
                        strings[i] = (unicode ? Encoding.Unicode : Encoding.Latin1).GetString(b, pos + 2, length);
                        pos += 2 + length;
                    }
                }
                if (result[0] == "" && strings[1] != null)
                {
                    result[0] = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), strings[1].Replace('\\', '/')));
                }
                result[1] = strings[3] ?? "";
                result[2] = strings[0] ?? "";
            }
            catch (Exception)
            {
            }
            return result;
        }

        static string Ansi(byte[] b, int offset)
        {
            int end = Array.IndexOf(b, (byte)0, offset);
            return Encoding.Latin1.GetString(b, offset, end - offset);
        }

        static string Unicode(byte[] b, int offset)
        {
            int end = offset;
            while (b[end] != 0 || b[end + 1] != 0)
            {
                end += 2;
            }
            return Encoding.Unicode.GetString(b, offset, end - offset);
        }
    }
}
