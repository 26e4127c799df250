/*
 * Static helpers for copying, deleting, locating and reading files. FileCopy and Delete first call
 * COMHelper.SysUtils, and when that returns 0 they send the same operation by name to
 * PCSpeedUpSvcProxy, taking an Int32 reply of 0 as success. GetPossiblePaths breaks a command line
 * into candidate executable paths at unquoted spaces. FileExists tries a path as given, unquoted,
 * with 64-bit folder substitutions, with variables expanded, and against each PATH directory, and
 * returns the first one SysUtils reports as existing. ReadLines splits text returned by SysUtils
 * into lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace PCSpeedUp.Misc
{
    public static class FileHelper
    {
        public static bool FileCopy(string source, string destination, bool overwrite)
        {
            bool ret = false;
            try
            {
                // A zero result from the local call leads to a second attempt through the service
                // proxy; any other value counts as success without contacting the service.
                if (COMHelper.SysUtils.FileCopy(source, destination, overwrite) == 0)
                {
                    byte[] response = null;
                    // The overwrite flag is sent as the lowercase text "true" or "false".
                    if (!PCSpeedUpSvcProxy.Instance.Execute("IOHelper.FileCopy", out response, source, destination, overwrite.ToString().ToLower()))
                    {
                        throw new Exception("ERROR: IOHelper.FileCopy: Execute()");
                    }
                    // Only the first four bytes of the reply are read; a reply of 0 gives true,
                    // and a reply shorter than four bytes throws and ends in the catch below.
                    ret = (BitConverter.ToInt32(response, 0) == 0);
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // Every exception, including a failed Execute, is logged and turned into a false
                // result instead of propagating to the caller.
                Logger.Instance.LogException(ex);
                ret = false;
            }
            return ret;
        }

        public static bool Delete(string path)
        {
            bool ret = false;
            try
            {
                // Same two-stage scheme as FileCopy: a zero local result hands the delete to the
                // service under the "IOHelper.Delete" command.
                if (COMHelper.SysUtils.DirectoryOrFileDelete(path) == 0)
                {
                    byte[] response = null;
                    if (!PCSpeedUpSvcProxy.Instance.Execute("IOHelper.Delete", out response, path))
                    {
                        throw new Exception("ERROR: IOHelper.Delete: Execute()");
                    }
                    ret = (BitConverter.ToInt32(response, 0) == 0);
                }
                else
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Candidates are ordered from the shortest prefix to the full string. For example, C:\a
        /// b\c.exe x gives "C:\a", "C:\a b\c.exe" and the whole input.
        /// </summary>
        public static string[] GetPossiblePaths(string path)
        {
            char[] trimChars = new char[] { '\"', ' ' };
            path = path.Trim(trimChars);
            List<string> paths = new List<string>();
            paths.Add(path);
            try
            {
                //Get possible paths
                bool insideQuotes = false;
                for (int i = path.Length - 1; i > 0; i--)
                {
                    // The scan runs from the end, so a quote toggles the state for the characters
                    // before it. With C:\Program Files\app.exe" /s (the leading quote already
                    // trimmed), the space before /s yields C:\Program Files\app.exe, and the space
                    // inside Program Files is skipped.
                    if (path[i] == '\"') { insideQuotes = !insideQuotes; }
                    if (path[i] == ' ' && !insideQuotes)
                    {
                        paths.Insert(0, path.Substring(0, i).Trim(trimChars));
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, the candidates collected so far are still returned.
                Logger.Instance.LogAndReportException(ex);
            }
            return paths.ToArray();
        }

        /// <summary>
        /// Returns the first existing candidate path, or an empty string when the input is blank or
        /// nothing is found.
        /// </summary>
        public static string FileExists(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) { return ""; }

            if (COMHelper.SysUtils.FileExists(path)) { return path; }

            string fixedPath = path.Trim();
            // The quote trim runs only when both ends are quoted, and Trim then removes every
            // leading and trailing quote character.
            if (fixedPath.StartsWith("\"") && fixedPath.EndsWith("\""))
            {
                fixedPath = fixedPath.Trim(new char[] { '\"' });
            }

            if (COMHelper.SysUtils.FileExists(fixedPath)) { return fixedPath; }

            try
            {
                //64BitExecutableFix
                if (Utils.Is64BitOS)
                {
                    // The substitutions work on a lowercased copy, so any path returned from this
                    // block is in lower case.
                    string loweredFixedPath = fixedPath.ToLower();

                    // In a 32-bit process on 64-bit Windows, %ProgramFiles% and System32 resolve
                    // to the 32-bit locations. %ProgramW6432%, %CommonProgramW6432% and sysnative
                    // name the native 64-bit ones.
                    if (loweredFixedPath.Contains("%programfiles%"))
                    {
                        string fixedProgramFiles = Environment.ExpandEnvironmentVariables(loweredFixedPath.Replace("%programfiles%", "%programw6432%"));
                        if (COMHelper.SysUtils.FileExists(fixedProgramFiles)) { return fixedProgramFiles; }
                    }

                    if (loweredFixedPath.Contains("%windir%\\system32"))
                    {
                        string fixedWinSysPath = Environment.ExpandEnvironmentVariables(loweredFixedPath.Replace("%windir%\\system32", "%windir%\\sysnative"));
                        if (COMHelper.SysUtils.FileExists(fixedWinSysPath)) { return fixedWinSysPath; }
                    }

                    if (loweredFixedPath.Contains("%systemroot%\\system32"))
                    {
                        string fixedSystemRootPath = Environment.ExpandEnvironmentVariables(loweredFixedPath.Replace("%systemroot%\\system32", "%systemroot%\\sysnative"));
                        if (COMHelper.SysUtils.FileExists(fixedSystemRootPath)) { return fixedSystemRootPath; }
                    }

                    if (loweredFixedPath.Contains("%commonprogramfiles%"))
                    {
                        string fixedCommonProgramFiles = Environment.ExpandEnvironmentVariables(loweredFixedPath.Replace("%commonprogramfiles%", "%commonprogramw6432%"));
                        if (COMHelper.SysUtils.FileExists(fixedCommonProgramFiles)) { return fixedCommonProgramFiles; }
                    }
                }

                // The plain expansion uses fixedPath, which keeps its original case.
                path = Environment.ExpandEnvironmentVariables(fixedPath);
                if (COMHelper.SysUtils.FileExists(path)) { return path; }

                // The PATH search runs only when the expanded path contains no invalid path
                // characters.
                if (path.IndexOfAny(System.IO.Path.GetInvalidPathChars()) == -1)
                {
                    // The user PATH is searched before the machine PATH.
                    string[] paths = new string[] { Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.User),
                                                    Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Machine) };

                    foreach (string p in paths)
                    {
                        if (!string.IsNullOrEmpty(p))
                        {
                            foreach (string sp in p.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                // Quotes are stripped from each PATH entry and its variables are
                                // expanded before the file name is appended.
                                string fullPath = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(sp.Replace("\"", "")), path);
                                if (COMHelper.SysUtils.FileExists(fullPath)) { return fullPath; }

                                //64BitExecutableFix
                                if (Utils.Is64BitOS)
                                {
                                    // Each variant is built from the original entry, so a
                                    // candidate carries only one substitution, and an entry
                                    // lacking the token is retried unchanged apart from case.
                                    string fixedProgramFiles = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(
                                        sp.Replace("\"", "").ToLower().Replace("%programfiles%", "%programw6432%")), path);
                                    if (COMHelper.SysUtils.FileExists(fixedProgramFiles)) { return fixedProgramFiles; }

                                    string fixedWinSysPath = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(
                                        sp.Replace("\"", "").ToLower().Replace("%windir%\\system32", "%windir%\\sysnative")), path);
                                    if (COMHelper.SysUtils.FileExists(fixedWinSysPath)) { return fixedWinSysPath; }

                                    string fixedSystemRootPath = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(
                                        sp.Replace("\"", "").ToLower().Replace("%systemroot%\\system32", "%systemroot%\\sysnative")), path);
                                    if (COMHelper.SysUtils.FileExists(fixedSystemRootPath)) { return fixedSystemRootPath; }

                                    string fixedCommonProgramFiles = System.IO.Path.Combine(Environment.ExpandEnvironmentVariables(
                                        sp.Replace("\"", "").ToLower().Replace("%commonprogramfiles%", "%commonprogramw6432%")), path);
                                    if (COMHelper.SysUtils.FileExists(fixedCommonProgramFiles)) { return fixedCommonProgramFiles; }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the search, and the method falls through to return an empty
                // string.
                Logger.Instance.LogException(ex);
            }

            return "";
        }

        public static List<string> ReadLines(string filePath)
        {
            string fileText = COMHelper.SysUtils.ReadLines(filePath);

            // Empty entries between consecutive newlines are dropped, but with CRLF text each line
            // keeps a trailing carriage return, and a blank CRLF line survives as a lone carriage
            // return.
            string[] splitText = fileText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

            return splitText.ToList<string>();
        }
    }
}
