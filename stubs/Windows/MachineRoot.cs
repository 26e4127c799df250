// Stand-in for the Windows machine itself: the folder holding the registry store and the special folders,
// Windows-style path matching (without regard to case, '\' as separator) and the machine's environment variables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace WindowsStandIn
{
    public static class MachineRoot
    {
        // PCSU_MACHINE_ROOT, else ~/.pcsu-machine; read on every get so tests can repoint it.
        public static string Path
        {
            get
            {
                string path = System.Environment.GetEnvironmentVariable("PCSU_MACHINE_ROOT");
                if (string.IsNullOrEmpty(path))
                {
                    path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), ".pcsu-machine");
                }
                path = System.IO.Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Below parent, each part matches an existing entry without regard to case (exact match first); the missing tail is kept as given.
        public static string Resolve(string parent, string[] parts)
        {
            string path = parent;
            foreach (string part in parts)
            {
                string next = System.IO.Path.Combine(path, part);
                if (!File.Exists(next) && !Directory.Exists(next) && Directory.Exists(path))
                {
                    foreach (string entry in Directory.EnumerateFileSystemEntries(path))
                    {
                        if (string.Equals(System.IO.Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase))
                        {
                            next = entry;
                            break;
                        }
                    }
                }
                path = next;
            }
            return path;
        }

        // A file system path as Windows would match it: '\' is a separator and names match without regard to case.
        public static string ResolvePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }
            path = path.Replace('\\', '/');
            if (File.Exists(path) || Directory.Exists(path) || !path.StartsWith('/'))
            {
                return path;
            }
            return Resolve("/", path.Split('/', StringSplitOptions.RemoveEmptyEntries));
        }

        // The special folders (Environment.SpecialFolder names) under the machine root, created on first use; null for others.
        public static string GetFolderPath(string name)
        {
            string user = "Users/" + System.Environment.UserName;
            string roaming = user + "/AppData/Roaming";
            string relative;
            switch (name)
            {
                case "ApplicationData": relative = roaming; break;
                case "LocalApplicationData": relative = user + "/AppData/Local"; break;
                case "Startup": relative = roaming + "/Microsoft/Windows/Start Menu/Programs/Startup"; break;
                case "CommonStartup": relative = "ProgramData/Microsoft/Windows/Start Menu/Programs/Startup"; break;
                case "Recent": relative = roaming + "/Microsoft/Windows/Recent"; break;
                case "InternetCache": relative = user + "/AppData/Local/Microsoft/Windows/INetCache"; break;
                case "Fonts": relative = "Windows/Fonts"; break;
                case "MyDocuments":
                case "Personal": relative = user + "/Documents"; break;
                default: return null;
            }
            string path = System.IO.Path.Combine(Path, relative);
            Directory.CreateDirectory(path);
            return path;
        }

        // A process environment variable (name without regard to case; PATH with ';' separators), else the Windows
        // variable of this machine (folders under the machine root); null when unknown.
        public static string GetVariable(string name)
        {
            foreach (System.Collections.DictionaryEntry entry in System.Environment.GetEnvironmentVariables())
            {
                if (string.Equals((string)entry.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    string value = (string)entry.Value;
                    return string.Equals(name, "PATH", StringComparison.OrdinalIgnoreCase) ? value.Replace(':', ';') : value;
                }
            }
            string root = Path;
            string user = System.IO.Path.Combine(root, "Users", System.Environment.UserName);
            Dictionary<string, string> windows = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "USERPROFILE", user },
                { "APPDATA", System.IO.Path.Combine(user, "AppData/Roaming") },
                { "LOCALAPPDATA", System.IO.Path.Combine(user, "AppData/Local") },
                { "ALLUSERSPROFILE", System.IO.Path.Combine(root, "ProgramData") },
                { "ProgramData", System.IO.Path.Combine(root, "ProgramData") },
                { "PUBLIC", System.IO.Path.Combine(root, "Users/Public") },
                { "ProgramFiles", System.IO.Path.Combine(root, "Program Files") },
                { "ProgramW6432", System.IO.Path.Combine(root, "Program Files") },
                { "ProgramFiles(x86)", System.IO.Path.Combine(root, "Program Files (x86)") },
                { "CommonProgramFiles", System.IO.Path.Combine(root, "Program Files/Common Files") },
                { "CommonProgramW6432", System.IO.Path.Combine(root, "Program Files/Common Files") },
                { "CommonProgramFiles(x86)", System.IO.Path.Combine(root, "Program Files (x86)/Common Files") },
                { "windir", System.IO.Path.Combine(root, "Windows") },
                { "SystemRoot", System.IO.Path.Combine(root, "Windows") },
                { "USERNAME", System.Environment.UserName },
                { "COMPUTERNAME", System.Environment.MachineName }
            };
            string result;
            return windows.TryGetValue(name, out result) ? result : null;
        }

        // ExpandEnvironmentStrings: %NAME% replaced by GetVariable, unknown names left as they are.
        public static string ExpandVariables(string text)
        {
            if (text == null)
            {
                return null;
            }
            return Regex.Replace(text, "%([^%]+)%", m => GetVariable(m.Groups[1].Value) ?? m.Value);
        }
    }
}
