/*
 * Wraps registry access behind full key paths of the form ROOT\sub\key, where ROOT must be one of
 * four full hive names. Reads go through COMHelper.Registry, and this code parses the text it
 * returns back into typed values. Writes and deletions are sent as named commands to
 * PCSpeedUpSvcProxy.Instance.Execute, whose reply starts with an eight-byte status where zero
 * means success. Every operation first splits the key with SplitKey. The RegistryProblem methods
 * read the current raw value into OldValue and ValueKind before they delete anything, and the
 * Toolbar variants return localized StringLangs text instead of throwing.
 */
using System;
using System.Text;
using PCSpeedUpFree.Resources;

namespace PCSpeedUp.Misc
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Splits a full key path at its first backslash into an upper-cased root and the rest,
        /// whose case is kept. For "hkey_current_user\Software\X" it yields "HKEY_CURRENT_USER" and
        /// "Software\X". It throws unless the root is one of the four names checked below, so null,
        /// empty, a name with no backslash or a short root such as "HKCU\Software" all throw.
        /// </summary>
        public static void SplitKey(string keyName, out string baseKeyName, out string subKeyName)
        {
            // Both outputs start as null, so any input that skips the parse reaches the root check
            // with a null root and throws.
            baseKeyName = null;
            subKeyName = null;

            if (!string.IsNullOrEmpty(keyName))
            {
                // Only the first backslash matters here; any later ones stay inside subKeyName.
                int i = keyName.IndexOf("\\");

                if (i > -1)
                {
                    baseKeyName = keyName.Substring(0, i).ToUpperInvariant();
                    subKeyName = keyName.Substring(i + 1);
                }
            }

            if (baseKeyName != "HKEY_CLASSES_ROOT" && baseKeyName != "HKEY_CURRENT_USER" && baseKeyName != "HKEY_LOCAL_MACHINE" && baseKeyName != "HKEY_USERS")
            {
                throw new Exception(string.Format("RegistryHelper.SplitKey({0}, {1}, {2})", keyName, baseKeyName, subKeyName));
            }
        }

        /// <summary>
        /// Splits at both the first and last backslash. For "HKEY_LOCAL_MACHINE\Software\A\B", i is
        /// 18 and j is 29, so subKeyPath is "Software\A\" with its trailing backslash kept and
        /// subKeyName is "B". With a single backslash, i equals j, subKeyPath is empty and
        /// subKeyName is everything after the root.
        /// </summary>
        public static void SplitKey(string keyName, out string baseKeyName, out string subKeyPath, out string subKeyName)
        {
            baseKeyName = null;
            subKeyPath = null;
            subKeyName = null;

            if (!string.IsNullOrEmpty(keyName))
            {
                int i = keyName.IndexOf("\\");
                int j = keyName.LastIndexOf("\\");
                // i and j are either both -1 or both set, so this test only asks whether the key
                // has a backslash.
                if (i > -1 && j > -1)
                {
                    baseKeyName = keyName.Substring(0, i).ToUpperInvariant();
                    // A length of j - i includes the character at j, which is why the path ends
                    // with a backslash.
                    subKeyPath = keyName.Substring(i + 1, j - i);
                    subKeyName = keyName.Substring(j + 1);
                }
            }

            if (baseKeyName != "HKEY_CLASSES_ROOT" && baseKeyName != "HKEY_CURRENT_USER" && baseKeyName != "HKEY_LOCAL_MACHINE" && baseKeyName != "HKEY_USERS")
            {
                throw new Exception(string.Format("RegistryHelper.SplitKey({0}, {1}, {2}, {3})", keyName, baseKeyName, subKeyPath, subKeyName));
            }
        }

        /// <summary>
        /// Encodes the value to bytes by kind, sends them as Base64 text to the service, and throws
        /// on a failed call or a nonzero status. The value must match the kind: byte[] for Unknown
        /// and Binary, string for the three string kinds, int for DWord and long for QWord, or the
        /// cast throws InvalidCastException.
        /// </summary>
        public static void SetValue(string keyName, string valueName, object value, RegistryValueKind valueKind)
        {
            string baseKeyName;
            string subKeyName;

            SplitKey(keyName, out baseKeyName, out subKeyName);

            byte[] valueBytes = null;
            switch (valueKind)
            {
                case RegistryValueKind.Unknown:
                case RegistryValueKind.Binary:
                    valueBytes = (byte[])value;
                    break;
                case RegistryValueKind.String:
                case RegistryValueKind.ExpandString:
                case RegistryValueKind.MultiString:
                    // Strings are sent as UTF-16 with no terminator added; a MultiString must
                    // already be one string holding its own separators.
                    valueBytes = Encoding.Unicode.GetBytes((string)value);
                    break;
                case RegistryValueKind.DWord:
                    // BitConverter uses the machine's byte order, the same one GetValueAndKind
                    // uses to read these values back.
                    valueBytes = BitConverter.GetBytes((int)value);
                    break;
                case RegistryValueKind.QWord:
                    valueBytes = BitConverter.GetBytes((long)value);
                    // A kind not listed here leaves valueBytes null, and Convert.ToBase64String
                    // then throws ArgumentNullException before anything is sent.
                    break;
            }

            byte[] resultBytes = null;
            // The kind travels as its integer value and the data as Base64 text, so every argument
            // is a string or an int.
            if (!PCSpeedUpSvcProxy.Instance.Execute("RegistryHelper.SetValue", out resultBytes, new object[] { baseKeyName, subKeyName, valueName, (int)valueKind, Convert.ToBase64String(valueBytes) }))
            {
                throw new Exception(string.Format("RegistryHelper.SetValue({0}, {1}, {2}, {3}): Execute() error", keyName, valueName, value, valueKind));
            }

            // The first eight bytes of the reply are read as the status; a reply shorter than
            // eight bytes makes BitConverter throw.
            long result = BitConverter.ToInt64(resultBytes, 0);
            if (result != 0)
            {
                throw new Exception(string.Format("RegistryHelper.SetValue({0}, {1}, {2}, {3}) returned: {4}", keyName, valueName, value, valueKind, result));
            }
        }

        /// <summary>
        /// Clears OldValue to null before writing, so the problem records that the value had
        /// nothing to restore.
        /// </summary>
        public static void CreateValue(RegistryProblem problem)
        {
            problem.OldValue = null;
            SetValue(problem.KeyName, problem.ValueName, problem.Value, problem.ValueKind);
        }

        /// <summary>
        /// Saves the current raw value in OldValue, or null when it cannot be read, before
        /// overwriting it. ValueKind is not updated here, so it keeps the kind of the new value.
        /// </summary>
        public static void ChangeValue(RegistryProblem problem)
        {
            problem.OldValue = GetValue(problem.KeyName, problem.ValueName, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
            SetValue(problem.KeyName, problem.ValueName, problem.Value, problem.ValueKind);
        }

        /// <summary>
        /// Sends root, parent path and final name to the service to create the key, then writes
        /// problem.Value as the key's unnamed value when it is not null. SplitKey already throws
        /// for a bad root or a path with no backslash, so the final else is reached only when the
        /// path ends with a backslash and the name is empty.
        /// </summary>
        public static void CreateKey(RegistryProblem problem)
        {
            string baseKeyName;
            string subKeyPath;
            string subKeyName;

            SplitKey(problem.KeyName, out baseKeyName, out subKeyPath, out subKeyName);
            if (!string.IsNullOrEmpty(subKeyName))
            {
                byte[] resultBytes = null;
                if (!PCSpeedUpSvcProxy.Instance.Execute("RegistryHelper.CreateKey", out resultBytes, new object[] { baseKeyName, subKeyPath, subKeyName }))
                {
                    throw new Exception(string.Format("RegistryHelper.CreateKey({0}): Execute() error", problem.ToString()));
                }

                // Any nonzero status throws here, including 2, which DeleteKey treats as a
                // warning.
                long result = BitConverter.ToInt64(resultBytes, 0);
                if (result != 0)
                {
                    throw new Exception(string.Format("RegistryHelper.CreateKey({0}) returned: {1}", problem.ToString(), result));
                }

                if (problem.Value != null)
                {
                    // A null value name is the same name DeleteKey uses when it saves the key's
                    // own value before deleting.
                    SetValue(problem.KeyName, null, problem.Value, problem.ValueKind);
                }
            }
            else
            {
                throw new Exception(string.Format("RegistryHelper.CreateKey({0})", problem.ToString()));
            }
        }

        /// <summary>
        /// Saves the key's unnamed value and kind into the problem, then asks the service to delete
        /// the final key under its parent. Status 2 is only logged as a warning, so a missing key
        /// counts as deleted; any other nonzero status throws, as does a path ending in a
        /// backslash.
        /// </summary>
        public static void DeleteKey(RegistryProblem problem)
        {
            string baseKeyName;
            string subKeyPath;
            string subKeyName;

            SplitKey(problem.KeyName, out baseKeyName, out subKeyPath, out subKeyName);
            if (!string.IsNullOrEmpty(subKeyName))
            {
                object value;
                RegistryValueKind valueKind = RegistryValueKind.Unknown;
                // The read must come before the delete, since nothing is left to read afterwards.
                // Only the unnamed value is saved, not other values or subkeys, and a failed read
                // leaves OldValue and ValueKind as they were.
                if (GetValueAndKind(problem.KeyName, null, RegistryValueOptions.DoNotExpandEnvironmentNames, out value, out valueKind))
                {
                    problem.OldValue = value;
                    problem.ValueKind = valueKind;
                }

                byte[] resultBytes = null;
                if (!PCSpeedUpSvcProxy.Instance.Execute("RegistryHelper.DeleteKey", out resultBytes, new object[] { baseKeyName, subKeyPath, subKeyName }))
                {
                    throw new Exception(string.Format("RegistryHelper.DeleteKey({0}): Execute() error", problem.ToString()));
                }

                long result = BitConverter.ToInt64(resultBytes, 0);
                if (result == 2)
                {
                    Logger.Instance.LogMessage(string.Format("RegistryHelper.DeleteKey({0}): NOT FOUND", problem.ToString()), Logger.MessageType.Warning);
                }
                else if (result != 0)
                {
                    throw new Exception(string.Format("RegistryHelper.DeleteKey({0}) returned: {1}", problem.ToString(), result));
                }
            }
            else
            {
                throw new Exception(string.Format("RegistryHelper.DeleteKey({0})", problem.ToString()));
            }
        }

        /// <summary>
        /// Same steps as DeleteKey, but it never throws. It returns the localized text:
        /// StringLangs.Fixed on success, not found or an empty name, and StringLangs.Failed on
        /// a nonzero status or any exception.
        /// </summary>
        public static string DeleteToolbarRegistryKey(RegistryProblem problem)
        {
            try
            {
                string baseKeyName;
                string subKeyPath;
                string subKeyName;

                // SplitKey throws for a bad root or a name with no backslash; the catch below
                // turns that into Failed.
                SplitKey(problem.KeyName, out baseKeyName, out subKeyPath, out subKeyName);
                if (!string.IsNullOrEmpty(subKeyName))
                {
                    object value;
                    RegistryValueKind valueKind = RegistryValueKind.Unknown;
                    if (GetValueAndKind(problem.KeyName, null, RegistryValueOptions.DoNotExpandEnvironmentNames, out value, out valueKind))
                    {
                        problem.OldValue = value;
                        problem.ValueKind = valueKind;
                    }

                    byte[] resultBytes = null;
                    if (!PCSpeedUpSvcProxy.Instance.Execute("RegistryHelper.DeleteKey", out resultBytes, new object[] { baseKeyName, subKeyPath, subKeyName }))
                    {
                        throw new Exception(string.Format("RegistryHelper.DeleteKey({0}): Execute() error", problem.ToString()));
                    }

                    long result = BitConverter.ToInt64(resultBytes, 0);
                    // Status 2 counts as fixed, as in DeleteKey, but no warning is logged here.
                    if (result == 2)
                    {
                        return StringLangs.Fixed;
                    }
                    else if (result != 0)
                    {
                        return StringLangs.Failed;
                    }
                    return StringLangs.Fixed;
                }
                else
                {
                    return StringLangs.Fixed;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
                return StringLangs.Failed;
            }
        }

        /// <summary>
        /// Reads one value and turns it into a typed object. The reply must be three CRLF-separated
        /// lines: status "0", the integer kind, and the data as Base64. Only such a reply returns
        /// true. An empty reply, another status or line count, or an exception while splitting,
        /// parsing or decoding returns false, with exceptions logged; value then stays null, though
        /// valueKind may already be set. An empty key name throws to the caller.
        /// </summary>
        public static bool GetValueAndKind(string keyName, string valueName, RegistryValueOptions options, out object value, out RegistryValueKind valueKind)
        {
            value = null;
            valueKind = RegistryValueKind.Unknown;
            if (!string.IsNullOrEmpty(keyName))
            {
                try
                {
                    string baseKeyName;
                    string subKeyName;

                    SplitKey(keyName, out baseKeyName, out subKeyName);

                    string resultString = COMHelper.Registry.GetValue(baseKeyName, subKeyName, valueName);
                    if (!string.IsNullOrEmpty(resultString))
                    {
                        string[] results = resultString.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                        // Any other status or line count falls through to return false without
                        // logging.
                        if (results.Length == 3 && results[0] == "0")
                        {
                            // Enum.ToObject accepts any integer, so a kind number with no case
                            // below leaves value null while the method still returns true.
                            valueKind = (RegistryValueKind)Enum.ToObject(typeof(RegistryValueKind), Convert.ToInt32(results[1]));

                            byte[] dataBytes = Convert.FromBase64String(results[2]);
                            if (dataBytes != null && dataBytes.Length >= 0)
                            {
                                switch (valueKind)
                                {
                                    case RegistryValueKind.Unknown:
                                    case RegistryValueKind.Binary:
                                        value = dataBytes;
                                        break;
                                    case RegistryValueKind.String:
                                    case RegistryValueKind.MultiString:
                                        value = Encoding.Unicode.GetString(dataBytes, 0, dataBytes.Length);
                                        // Only one trailing NUL is removed, so a MultiString
                                        // stored as "a\0b\0\0" becomes "a\0b\0" with its inner
                                        // separators kept.
                                        if (((string)value).EndsWith("\0"))
                                        {
                                            value = ((string)value).Substring(0, ((string)value).Length - 1);
                                        }
                                        break;
                                    case RegistryValueKind.ExpandString:
                                        value = Encoding.Unicode.GetString(dataBytes, 0, dataBytes.Length);
                                        if (((string)value).EndsWith("\0"))
                                        {
                                            value = ((string)value).Substring(0, ((string)value).Length - 1);
                                        }
                                        // DoNotExpandEnvironmentNames keeps the raw "%VAR%" text.
                                        // The delete and change paths use it so an undo can
                                        // restore the stored value unchanged.
                                        if (options != RegistryValueOptions.DoNotExpandEnvironmentNames)
                                        {
                                            // Expansion uses this process's own environment
                                            // variables.
                                            value = Environment.ExpandEnvironmentVariables((string)value);
                                        }
                                        break;
                                    case RegistryValueKind.DWord:
                                        // Fewer than four bytes makes this throw, which is caught
                                        // and turns into a false result.
                                        value = BitConverter.ToInt32(dataBytes, 0);
                                        break;
                                    case RegistryValueKind.QWord:
                                        value = BitConverter.ToInt64(dataBytes, 0);
                                        break;
                                }
                            }
                            else
                            {
                                throw new Exception(string.Format("RegistryHelper.GetValueNameAndKind({0}, {1}, {2})", keyName, valueName, options));
                            }

                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                }
            }
            else
            {
                // An empty key name is the one failure thrown to the caller instead of logged.
                throw new Exception(string.Format("RegistryHelper.GetValueNameAndKind({0}, {1}, {2})", keyName, valueName, options));
            }

            return false;
        }

        /// <summary>
        /// Returns the expanded value, or null when the read fails; like every overload it still
        /// throws for an empty key name.
        /// </summary>
        public static object GetValue(string keyName, string valueName)
        {
            RegistryValueKind valueKind = RegistryValueKind.Unknown;
            object valueData;

            if (GetValueAndKind(keyName, valueName, RegistryValueOptions.None, out valueData, out valueKind))
            {
                return valueData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same as the two-argument form but returns defaultValue instead of null when the read
        /// fails.
        /// </summary>
        public static object GetValue(string keyName, string valueName, object defaultValue)
        {
            RegistryValueKind valueKind = RegistryValueKind.Unknown;
            object valueData;

            if (GetValueAndKind(keyName, valueName, RegistryValueOptions.None, out valueData, out valueKind))
            {
                return valueData;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Lets the caller choose expansion; ChangeValue passes DoNotExpandEnvironmentNames with a
        /// null default to capture the raw old value.
        /// </summary>
        public static object GetValue(string keyName, string valueName, object defaultValue, RegistryValueOptions options)
        {
            RegistryValueKind valueKind = RegistryValueKind.Unknown;
            object valueData;

            if (GetValueAndKind(keyName, valueName, options, out valueData, out valueKind))
            {
                return valueData;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Unlike the GetValue overloads, a failed read throws here instead of returning a default
        /// kind.
        /// </summary>
        public static RegistryValueKind GetValueKind(string keyName, string valueName)
        {
            RegistryValueKind valueKind = RegistryValueKind.Unknown;
            object valueData;

            if (GetValueAndKind(keyName, valueName, RegistryValueOptions.None, out valueData, out valueKind))
            {
                return valueKind;
            }
            else
            {
                throw new Exception(string.Format("RegistryHelper.GetValueKind({0}, {1})", keyName, valueName));
            }
        }

        /// <summary>
        /// Deletes one value through the service and reports the outcome as a bool. Status 0 and
        /// status 2 return true, with 2 logged as a warning; any other status is logged as an error
        /// and returns false. Exceptions go to LogAndReportException and also return false, as does
        /// an empty key name.
        /// </summary>
        public static bool DeleteValue(string keyName, string valueName)
        {
            if (!string.IsNullOrEmpty(keyName))
            {
                try
                {
                    string baseKeyName;
                    string subKeyName;

                    SplitKey(keyName, out baseKeyName, out subKeyName);

                    byte[] resultBytes = null;
                    if (!PCSpeedUpSvcProxy.Instance.Execute("RegistryHelper.DeleteValue", out resultBytes, new object[] { baseKeyName, subKeyName, valueName }))
                    {
                        throw new Exception(string.Format("RegistryHelper.DeleteValue({0}, {1}): Execute() error", keyName, valueName));
                    }

                    long result = BitConverter.ToInt64(resultBytes, 0);
                    if (result == 0)
                    {
                        return true;
                    }
                    else
                    {
                        if (result == 2) // ERROR_FILE_NOT_FOUND
                        {
                            Logger.Instance.LogMessage(string.Format("RegistryHelper.DeleteValue({0}, {1}): NOT FOUND", keyName, valueName), Logger.MessageType.Warning);
                            return true;
                        }
                        Logger.Instance.LogMessage(string.Format("RegistryHelper.DeleteValue({0}, {1}) returned {2}", keyName, valueName, result), Logger.MessageType.Error);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogAndReportException(e);
                }
            }
            return false;
        }

        /// <summary>
        /// Saves the value's raw data and kind, then throws if the boolean DeleteValue returns
        /// false. An empty KeyName does nothing. A missing value still counts as deleted, leaving
        /// OldValue and ValueKind as they were.
        /// </summary>
        public static void DeleteValue(RegistryProblem problem)
        {
            if (!string.IsNullOrEmpty(problem.KeyName))
            {
                object value;
                RegistryValueKind valueKind = RegistryValueKind.Unknown;
                if (GetValueAndKind(problem.KeyName, problem.ValueName, RegistryValueOptions.DoNotExpandEnvironmentNames, out value, out valueKind))
                {
                    problem.OldValue = value;
                    problem.ValueKind = valueKind;
                }

                if (!DeleteValue(problem.KeyName, problem.ValueName))
                {
                    throw new Exception(string.Format("RegistryHelper.DeleteValue({0})", problem));
                }
            }
        }

        /// <summary>
        /// Non-throwing variant that returns StringLangs.Fixed or StringLangs.Failed like
        /// DeleteToolbarRegistryKey. Not found and an empty KeyName count as fixed.
        /// </summary>
        public static string DeleteToolbarValueName(RegistryProblem problem)
        {
            try
            {
                if (!string.IsNullOrEmpty(problem.KeyName))
                {
                    object value;
                    RegistryValueKind valueKind = RegistryValueKind.Unknown;
                    // The old value is read before SplitKey runs. GetValueAndKind logs its own
                    // split error and returns false, so a bad root is logged once there, then
                    // thrown by SplitKey below and logged again before Failed is returned.
                    if (GetValueAndKind(problem.KeyName, problem.ValueName, RegistryValueOptions.DoNotExpandEnvironmentNames, out value, out valueKind))
                    {
                        problem.OldValue = value;
                        problem.ValueKind = valueKind;
                    }

                    string baseKeyName;
                    string subKeyName;

                    SplitKey(problem.KeyName, out baseKeyName, out subKeyName);

                    byte[] resultBytes = null;
                    if (!PCSpeedUpSvcProxy.Instance.Execute("RegistryHelper.DeleteValue", out resultBytes, new object[] { baseKeyName, subKeyName, problem.ValueName }))
                    {
                        throw new Exception(string.Format("RegistryHelper.DeleteValue({0}, {1}): Execute() error", problem.KeyName, problem.ValueName));
                    }

                    long result = BitConverter.ToInt64(resultBytes, 0);
                    // Unlike the boolean DeleteValue, statuses are not logged here; only
                    // exceptions reach the log.
                    if (result == 2)
                    {
                        return StringLangs.Fixed;
                    }
                    else if (result != 0)
                    {
                        return StringLangs.Failed;
                    }
                    return StringLangs.Fixed;
                }
                else
                {
                    return StringLangs.Fixed;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.LogException(e);
                return StringLangs.Failed;
            }
        }

        /// <summary>
        /// Asks COMHelper.Registry for the number of subkeys and returns 0 for an empty name, a
        /// failed split, an exception or a negative count.
        /// </summary>
        public static int GetSubKeyCount(string keyName)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(keyName))
            {
                try
                {
                    string baseKeyName;
                    string subKeyName;

                    SplitKey(keyName, out baseKeyName, out subKeyName);

                    count = COMHelper.Registry.GetSubKeyCount(baseKeyName, subKeyName);
                    // Negative results become zero, so a caller cannot tell a failed lookup from a
                    // key with no subkeys.
                    if (count < 0)
                    {
                        count = 0;
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                }
            }

            return count;
        }

        /// <summary>
        /// Same steps as GetSubKeyCount, but it counts the key's values.
        /// </summary>
        public static int GetValueCount(string keyName)
        {
            int count = 0;
            if (!string.IsNullOrEmpty(keyName))
            {
                try
                {
                    string baseKeyName;
                    string subKeyName;

                    SplitKey(keyName, out baseKeyName, out subKeyName);

                    count = COMHelper.Registry.GetValueCount(baseKeyName, subKeyName);
                    if (count < 0)
                    {
                        count = 0;
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                }
            }

            return count;
        }

        /// <summary>
        /// Parses a CRLF-separated reply that is expected to end with CRLF. The last two characters
        /// are cut off and empty entries are kept, so an unnamed value stays in the list:
        /// "A\r\n\r\nB\r\n" gives "A", "" and "B". An empty reply or any failure gives an empty
        /// array.
        /// </summary>
        public static string[] GetValueNames(string keyName)
        {
            if (!string.IsNullOrEmpty(keyName))
            {
                try
                {
                    string baseKeyName;
                    string subKeyName;

                    SplitKey(keyName, out baseKeyName, out subKeyName);

                    string resultString = COMHelper.Registry.GetValueNames(baseKeyName, subKeyName);
                    if (!string.IsNullOrEmpty(resultString))
                    {
                        // A reply shorter than two characters makes Substring throw, which is
                        // caught and gives an empty array.
                        resultString = resultString.Substring(0, resultString.Length - 2); // Remove the last 2 chars of "\r\n"
                        return resultString.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                }
            }

            return new string[0];
        }

        /// <summary>
        /// Unlike GetValueNames, empty entries are dropped, so the trailing separator and any blank
        /// line vanish without trimming.
        /// </summary>
        public static string[] GetSubKeyNames(string keyName)
        {
            if (!string.IsNullOrEmpty(keyName))
            {
                try
                {
                    string baseKeyName;
                    string subKeyName;

                    SplitKey(keyName, out baseKeyName, out subKeyName);

                    string resultString = COMHelper.Registry.GetSubKeyNames(baseKeyName, subKeyName);
                    if (!string.IsNullOrEmpty(resultString))
                    {
                        return resultString.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.LogException(e);
                }
            }

            return new string[0];
        }
    }
}
