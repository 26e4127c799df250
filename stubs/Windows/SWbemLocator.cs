// Stand-in for the WbemScripting.SWbemLocator automation object (WMI): Win32_Battery and Win32_Process queries.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace WindowsStandIn
{
    [ProgId("WbemScripting.SWbemLocator")]
    public class SWbemLocator : IDisposable
    {
        public SWbemSecurity Security_ { get; } = new SWbemSecurity();

        /// <summary>
        /// Server and namespace are ignored here; the WMI locator connects to the ones named and
        /// fails on a namespace that does not exist.
        /// </summary>
        public SWbemServices ConnectServer(string server, string nameSpace)
        {
            return new SWbemServices();
        }

        public void Dispose()
        {
        }
    }

    public class SWbemSecurity
    {
        public int ImpersonationLevel { get; set; }
        public int AuthenticationLevel { get; set; }
    }

    public class SWbemServices
    {
        // "Select * from Win32_Battery" and "Select * from Win32_Process [where Name='x.exe']".
        public SWbemObjectSet ExecQuery(string wql)
        {
            Match m = Regex.Match(wql, @"^\s*select\s+\*\s+from\s+(\w+)(?:\s+where\s+Name\s*=\s*'([^']*)')?\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
            {
                throw new COMException("Invalid query", unchecked((int)0x80041017));
            }
            string filter = m.Groups[2].Success ? m.Groups[2].Value : null;
            List<string> names = new List<string>();
            switch (m.Groups[1].Value.ToLowerInvariant())
            {
                case "win32_battery":
                    foreach (string supply in Directory.Exists("/sys/class/power_supply") ? Directory.GetDirectories("/sys/class/power_supply") : new string[0])
                    {
                        string type = Path.Combine(supply, "type");
                        if (File.Exists(type) && File.ReadAllText(type).Trim() == "Battery")
                        {
                            names.Add(Path.GetFileName(supply));
                        }
                    }
                    break;
                case "win32_process":
                    // A Linux process "firefox" answers to the Windows name "firefox.exe".
                    foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcesses())
                    {
                        names.Add(process.ProcessName + ".exe");
                    }
                    break;
                default:
                    throw new COMException("Invalid class", unchecked((int)0x80041010));
            }
            if (filter != null)
            {
                // Here Name='firefox' also finds firefox.exe; in WMI the whole Name must match.
                names.RemoveAll(n => !n.Equals(filter, StringComparison.OrdinalIgnoreCase) && !n.Equals(filter + ".exe", StringComparison.OrdinalIgnoreCase));
            }
            return new SWbemObjectSet { Count = names.Count };
        }
    }

    public class SWbemObjectSet
    {
        public int Count { get; set; }
    }
}
