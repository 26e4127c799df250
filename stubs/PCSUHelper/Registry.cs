// Stand-in for the PCSU.Registry automation object: registry reads from the shared registry store.
using System;
using System.Runtime.InteropServices;
using WindowsStandIn;

namespace PCSUHelper
{
    /// <summary>
    /// Answers registry reads from RegistryStore as text: GetValue gives a status, the value kind
    /// and Base64 data, name lists end each name with CRLF, and the counts give -2 for a missing
    /// key.
    /// </summary>
    [ProgId("PCSU.Registry")]
    public class Registry : IDisposable
    {
        public bool IsActive()
        {
            return true;
        }

        // "0\r\n<kind>\r\n<base64 raw data>", or "2\r\n0\r\n" (ERROR_FILE_NOT_FOUND); a null name is the default value.
        public string GetValue(string hive, string subKey, string valueName)
        {
            int kind;
            byte[] data;
            if (!RegistryStore.TryGetValue(KeyPath(hive, subKey), valueName, out kind, out data))
            {
                return "2\r\n0\r\n";
            }
            return "0\r\n" + kind + "\r\n" + Convert.ToBase64String(data);
        }

        public string GetValueNames(string hive, string subKey)
        {
            return Join(RegistryStore.GetValueNames(KeyPath(hive, subKey)));
        }

        public string GetSubKeyNames(string hive, string subKey)
        {
            return Join(RegistryStore.GetSubKeyNames(KeyPath(hive, subKey)));
        }

        // -2 (ERROR_FILE_NOT_FOUND negated) for a missing key.
        public int GetSubKeyCount(string hive, string subKey)
        {
            string key = KeyPath(hive, subKey);
            return RegistryStore.KeyExists(key) ? RegistryStore.GetSubKeyNames(key).Length : -2;
        }

        public int GetValueCount(string hive, string subKey)
        {
            string key = KeyPath(hive, subKey);
            return RegistryStore.KeyExists(key) ? RegistryStore.GetValueNames(key).Length : -2;
        }

        public void Dispose()
        {
        }

        static string KeyPath(string hive, string subKey)
        {
            return string.IsNullOrEmpty(subKey) ? hive : hive + "\\" + subKey;
        }

        // Each name followed by "\r\n".
        static string Join(string[] names)
        {
            return names.Length == 0 ? "" : string.Join("\r\n", names) + "\r\n";
        }
    }
}
