// Stand-in for the Windows registry: a folder per key under <machine root>/registry, a text file per value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace WindowsStandIn
{
    // A value is the file "<name>.value" in its key's folder ("@.value" for the default value); '%', '/' and a lone "@"
    // are written as %XX. Its first line is the kind (String, ExpandString, Binary, DWord, MultiString, QWord, None,
    // or a REG_* number), the rest its data: the text, one string per line, a decimal number, or hex bytes.
    public static class RegistryStore
    {
        const string Suffix = ".value";

        static readonly Dictionary<int, string> KindNames = new Dictionary<int, string>
        {
            { 0, "None" }, { 1, "String" }, { 2, "ExpandString" }, { 3, "Binary" }, { 4, "DWord" }, { 7, "MultiString" }, { 11, "QWord" }
        };

        public static bool KeyExists(string keyPath)
        {
            return Directory.Exists(KeyFolder(keyPath));
        }

        public static void CreateKey(string keyPath)
        {
            Directory.CreateDirectory(KeyFolder(keyPath));
        }

        public static bool DeleteKey(string keyPath)
        {
            string folder = KeyFolder(keyPath);
            if (!Directory.Exists(folder))
            {
                return false;
            }
            Directory.Delete(folder, true);
            return true;
        }

        public static string[] GetSubKeyNames(string keyPath)
        {
            string folder = KeyFolder(keyPath);
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetDirectories(folder).Select(d => Decode(Path.GetFileName(d))).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public static string[] GetValueNames(string keyPath)
        {
            string folder = KeyFolder(keyPath);
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            return Directory.GetFiles(folder, "*" + Suffix).Select(f => DecodeValueName(Path.GetFileName(f))).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        public static bool TryGetValue(string keyPath, string valueName, out int kind, out byte[] data)
        {
            kind = 0;
            data = null;
            string file = ValueFile(keyPath, valueName);
            if (!File.Exists(file))
            {
                return false;
            }
            string text = File.ReadAllText(file);
            int eol = text.IndexOf('\n');
            string head = (eol < 0 ? text : text.Substring(0, eol)).Trim();
            string body = eol < 0 ? "" : text.Substring(eol + 1);
            if (body.EndsWith('\n'))
            {
                body = body.Substring(0, body.Length - 1);
            }
            if (body.EndsWith('\r'))
            {
                body = body.Substring(0, body.Length - 1);
            }
            if (int.TryParse(head, NumberStyles.Integer, CultureInfo.InvariantCulture, out kind))
            {
                data = ParseHex(body);
                return true;
            }
            kind = KindNames.First(k => string.Equals(k.Value, head, StringComparison.OrdinalIgnoreCase)).Key;
            switch (kind)
            {
                case 1:
                case 2:
                    // When the file's first line is String or ExpandString, the value reads back
                    // with each CRLF turned into LF and one NUL appended, so bytes written as
                    // "a\r\nb" with no NUL return as "a\nb\0"; the Windows registry returns the
                    // stored bytes unchanged.
                    data = Encoding.Unicode.GetBytes(body.Replace("\r\n", "\n") + "\0");
                    break;
                case 7:
                    string[] lines = body.Length == 0 ? new string[0] : body.Replace("\r\n", "\n").Split('\n');
                    // An empty MultiString written as two NULs (four bytes) is stored with no
                    // lines and reads back as a single NUL, two bytes; Windows returns the four
                    // bytes written.
                    data = Encoding.Unicode.GetBytes(lines.Length == 0 ? "\0" : string.Join("\0", lines) + "\0\0");
                    break;
                case 4:
                    data = BitConverter.GetBytes((uint)ParseNumber(body));
                    break;
                case 11:
                    data = BitConverter.GetBytes(ParseNumber(body));
                    break;
                default:
                    data = ParseHex(body);
                    break;
            }
            return true;
        }

        public static void SetValue(string keyPath, string valueName, int kind, byte[] data)
        {
            data = data ?? new byte[0];
            string text;
            if ((kind == 1 || kind == 2 || kind == 7) && data.Length % 2 == 0)
            {
                string s = Encoding.Unicode.GetString(data);
                s = s.EndsWith('\0') ? s.Substring(0, s.Length - 1) : s;
                if (kind == 7)
                {
                    s = (s.EndsWith('\0') ? s.Substring(0, s.Length - 1) : s).Replace('\0', '\n');
                }
                text = KindNames[kind] + "\n" + s + "\n";
            }
            else if (kind == 4 && data.Length == 4)
            {
                text = "DWord\n" + BitConverter.ToUInt32(data, 0).ToString(CultureInfo.InvariantCulture) + "\n";
            }
            else if (kind == 11 && data.Length == 8)
            {
                text = "QWord\n" + BitConverter.ToUInt64(data, 0).ToString(CultureInfo.InvariantCulture) + "\n";
            }
            else
            {
                string head = (kind == 0 || kind == 3) ? KindNames[kind] : kind.ToString(CultureInfo.InvariantCulture);
                text = head + "\n" + BitConverter.ToString(data).Replace('-', ' ') + "\n";
            }
            CreateKey(keyPath);
            string file = ValueFile(keyPath, valueName);
            string temp = Path.Combine(Path.GetDirectoryName(file), Guid.NewGuid().ToString("N") + ".tmp");
            File.WriteAllText(temp, text);
            File.Move(temp, file, true);
        }

        public static bool DeleteValue(string keyPath, string valueName)
        {
            string file = ValueFile(keyPath, valueName);
            if (!File.Exists(file))
            {
                return false;
            }
            File.Delete(file);
            return true;
        }

        // The key's folder (existing entries matched without regard to case).
        static string KeyFolder(string keyPath)
        {
            string[] parts = (keyPath ?? "").Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Select(Encode).ToArray();
            return MachineRoot.Resolve(RegistryFolder(), parts);
        }

        static string seededRoot;

        // The registry folder; it holds the values that Windows itself keeps there (added once a process when missing).
        static string RegistryFolder()
        {
            string folder = Path.Combine(MachineRoot.Path, "registry");
            if (seededRoot != folder)
            {
                seededRoot = folder;
                // Every architecture but x86, ARM64 included, is reported here as AMD64; on ARM64
                // Windows this value is ARM64.
                string arch = System.Runtime.InteropServices.RuntimeInformation.OSArchitecture == System.Runtime.InteropServices.Architecture.X86 ? "x86" : "AMD64";
                SetString(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Session Manager\Environment", "PROCESSOR_ARCHITECTURE", arch);
                SetString(@"HKEY_CURRENT_USER\Volatile Environment", "HOMEPATH", @"\Users\" + System.Environment.UserName);
                SetString(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Personal", MachineRoot.GetFolderPath("Personal"));
            }
            return folder;
        }

        static void SetString(string keyPath, string valueName, string text)
        {
            int kind;
            byte[] data;
            if (!TryGetValue(keyPath, valueName, out kind, out data))
                SetValue(keyPath, valueName, 1, Encoding.Unicode.GetBytes(text + "\0"));
        }

        static string ValueFile(string keyPath, string valueName)
        {
            string folder = KeyFolder(keyPath);
            string name = string.IsNullOrEmpty(valueName) ? "@" : (valueName == "@" ? "%40" : Encode(valueName));
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.EnumerateFiles(folder, "*" + Suffix))
                {
                    if (string.Equals(DecodeValueName(Path.GetFileName(file)), valueName ?? "", StringComparison.OrdinalIgnoreCase))
                    {
                        return file;
                    }
                }
            }
            return Path.Combine(folder, name + Suffix);
        }

        static string DecodeValueName(string fileName)
        {
            string name = fileName.Substring(0, fileName.Length - Suffix.Length);
            return name == "@" ? "" : Decode(name);
        }

        static string Encode(string name)
        {
            return name.Replace("%", "%25").Replace("/", "%2F");
        }

        static string Decode(string name)
        {
            return Uri.UnescapeDataString(name);
        }

        static long ParseNumber(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return (long)ulong.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return text.StartsWith('-') ? long.Parse(text, CultureInfo.InvariantCulture) : (long)ulong.Parse(text, CultureInfo.InvariantCulture);
        }

        static byte[] ParseHex(string text)
        {
            string hex = new string(text.Where(Uri.IsHexDigit).ToArray());
            return Convert.FromHexString(hex);
        }
    }
}
