// Stand-in for the WScript.Shell and WScript.Network automation objects.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WindowsStandIn
{
    [ProgId("WScript.Shell")]
    public class WScriptShell : IDisposable
    {
        // "System" reads HKLM's Session Manager\Environment (else this machine's variable), "User" HKCU\Environment,
        // "Process" the process's variables.
        public ShellEnvironment Environment(string type)
        {
            return new ShellEnvironment(type);
        }

        // Starts the command line (a program, file or URL) without waiting; 0 = started.
        public int Run(string command)
        {
            command = command.Trim();
            string file = command;
            string arguments = "";
            if (command.StartsWith('"'))
            {
                int end = command.IndexOf('"', 1);
                if (end > 0)
                {
                    file = command.Substring(1, end - 1);
                    arguments = command.Substring(end + 1).Trim();
                }
            }
            else if (command.IndexOf(' ') > 0 && !command.Contains("://"))
            {
                file = command.Substring(0, command.IndexOf(' '));
                arguments = command.Substring(file.Length + 1).Trim();
            }
            Process.Start(new ProcessStartInfo(MachineRoot.ResolvePath(file), arguments) { UseShellExecute = true });
            return 0;
        }

        public void Dispose()
        {
        }
    }

    public class ShellEnvironment : IDisposable
    {
        const string SystemKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager\Environment";
        const string UserKey = @"HKEY_CURRENT_USER\Environment";
        readonly string type;

        public ShellEnvironment(string type)
        {
            this.type = type ?? "";
        }

        // The unexpanded value, "" when unset.
        public string this[string name]
        {
            get
            {
                if (type.Equals("Process", StringComparison.OrdinalIgnoreCase))
                {
                    return MachineRoot.GetVariable(name) ?? "";
                }
                // Every type but Process and System reads HKCU\Environment here, Volatile
                // included; WScript.Shell reads Volatile from HKCU\Volatile Environment.
                bool system = type.Equals("System", StringComparison.OrdinalIgnoreCase);
                int kind;
                byte[] data;
                if (RegistryStore.TryGetValue(system ? SystemKey : UserKey, name, out kind, out data) && (kind == 1 || kind == 2))
                {
                    return System.Text.Encoding.Unicode.GetString(data).TrimEnd('\0');
                }
                // A System variable missing from the registry falls back to
                // MachineRoot.GetVariable here; WScript.Shell gives "" for it.
                return system ? MachineRoot.GetVariable(name) ?? "" : "";
            }
        }

        public void Dispose()
        {
        }
    }

    [ProgId("WScript.Network")]
    public class WScriptNetwork : IDisposable
    {
        public string UserName
        {
            get { return System.Environment.UserName; }
        }

        public void Dispose()
        {
        }
    }
}
