/*
 * Wraps a folder path, works out its display name, and lists its subfolders and files. Each
 * listing asks COMHelper.SysUtils for one string of paths separated by '|' and splits it into new
 * DirInfo or FileInformation objects. Every listing turns the SearchOption into a recursion flag
 * of 0 or 1 for the helper. The overloads that take a DoWorkEventArgs and a BackgroundWorker check
 * CancellationPending around helper calls and set Cancel, so a background scan can stop early.
 * Failures are logged through Logger and never thrown, and the caller gets whatever was collected,
 * or zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.ComponentModel;

namespace PCSpeedUp.Misc
{
    public class DirInfo
    {
        private String dirPath;
        private String name;
        private string fullName;

        /// <summary>
        /// A null path throws here, because Trim is called on it before anything else.
        /// </summary>
        public DirInfo(String dirPath)
        {
            this.dirPath = dirPath.Trim();
            Init();
        }

        /// <summary>
        /// Name is taken from the last path segment, while FullName keeps the whole path, trailing
        /// separator included. For "C:\Windows\" the trimmed path is "C:\Windows" and its last
        /// separator is at index 2, so Name is "Windows". For a root such as "C:\" the trimmed path
        /// "C:" has no separator, so Name stays "C:\".
        /// </summary>
        private void Init()
        {
            String trimmedPath;

            name = dirPath;
            fullName = dirPath;

            //windows root directories end with "\" while linux end with "/"
            //we should treat this case to fetch the proper name
            if (dirPath.EndsWith(@"\") || dirPath.EndsWith(@"/"))
            {
                // Trailing separators are removed first; otherwise the last separator would be the
                // final character and Name would come out empty.
                trimmedPath = dirPath.TrimEnd('\\', '/');
            }
            else
            {
                trimmedPath = dirPath;
            }
        
            //find index for both '\' and '/'
            int ind_w = trimmedPath.LastIndexOf('\\');
            int ind_l = trimmedPath.LastIndexOf('/');

            //the highest of both indexes
            int ind = ind_w > ind_l ? ind_w : ind_l;          
            // Index 0 is rejected as well as -1, so a path whose only separator is its first
            // character, such as "/home", keeps the whole path as its Name.
            if (ind > 0)
            {
                name = trimmedPath.Substring(ind + 1);
            }
        }

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public IEnumerable<DirInfo> EnumerateDirectories()
        {
            return this.EnumerateDirectories("*", SearchOption.TopDirectoryOnly);
        }
    

        /// <summary>
        /// Passes the path, pattern and recursion flag to the helper in one call and wraps each
        /// non-blank piece of the '|'-separated reply in a DirInfo. Blank pieces, such as the empty
        /// one after a trailing '|', are dropped. On any exception it logs and returns the DirInfos
        /// made before the failure.
        /// </summary>
        public IList<DirInfo> EnumerateDirectories(String pattern, SearchOption options)
        {
            List<DirInfo> lDirInfo = new List<DirInfo>(10);

            try
            {
                String resultPath = String.Empty;
                int recursive = 0;

                switch (options)
                {
                    case SearchOption.TopDirectoryOnly:
                        recursive = 0;
                        break;

                    case SearchOption.AllDirectories:
                        recursive = 1;
                        break;

                }

                resultPath = COMHelper.SysUtils.EnumerateDirectories(dirPath, pattern, recursive);

                String[] dirNames = resultPath.Split(new Char[] { '|' });
                foreach (String s in dirNames)
                {
                    if (!String.IsNullOrWhiteSpace(s))
                    {
                        lDirInfo.Add(new DirInfo(s));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }

            return lDirInfo;
        }

        /// <summary>
        /// Counts subfolders without building DirInfo objects. The helper call can take long, so
        /// cancellation is checked just before and just after it; when it is requested, Cancel is
        /// set on the event args and 0 is returned.
        /// </summary>
        public int CountDirectories(String pattern, SearchOption options, DoWorkEventArgs dwea, BackgroundWorker worker)
        {
            int count = 0;

            try
            {
                int recursive = 0;

                switch (options)
                {
                    case SearchOption.TopDirectoryOnly:
                        recursive = 0;
                        break;

                    case SearchOption.AllDirectories:
                        recursive = 1;
                        break;

                }

                //cancel process if a cancellation was requested 
                if (worker.CancellationPending)
                {
                    dwea.Cancel = true;
                    return count;
                }
                
                String resultPath = COMHelper.SysUtils.EnumerateDirectories(dirPath, pattern, recursive);

                //cancel process if a cancellation was requested 
                if (worker.CancellationPending)
                {
                    dwea.Cancel = true;
                    return count;
                }

                String[] dirNames = resultPath.Split(new Char[] { '|' });
                // This counts separators, not non-blank names: "a|b|" splits into three pieces and
                // gives 2, and an empty reply splits into one piece and gives 0.
                count = dirNames.Length - 1;                
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }

            return count;
        }

        public IEnumerable<FileInformation> EnumerateFiles()
        {
            return this.EnumerateFiles("*", SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Top level only; forwards the same worker and event args.
        /// </summary>
        public IEnumerable<FileInformation> EnumeratePatternFiles(String[] patterns, DoWorkEventArgs dwea, BackgroundWorker worker)
        {
            return this.EnumerateExtensionFiles(patterns, SearchOption.TopDirectoryOnly, dwea, worker);
        }

        /// <summary>
        /// Makes one helper call per pattern and appends all replies into one buffer. Cancellation
        /// is checked after each call and again before each FileInformation is built, and a
        /// cancelled scan returns the files made so far with Cancel set.
        /// </summary>
        public IList<FileInformation> EnumerateExtensionFiles(String[] patterns, SearchOption options, DoWorkEventArgs dwea, BackgroundWorker worker)
        {
            List<FileInformation> lFileInfo = new List<FileInformation>(10);

            try
            {
                StringBuilder repliesBuilder = new StringBuilder();
                int recursive = 0;

                switch (options)
                {
                    case SearchOption.TopDirectoryOnly:
                        recursive = 0;
                        break;

                    case SearchOption.AllDirectories:
                        recursive = 1;
                        break;

                }

                for (int i = 0; i < patterns.Length; i++)
                {
                    repliesBuilder.Append(COMHelper.SysUtils.EnumerateFiles(dirPath, patterns[i], recursive));
                    //cancel process if a cancellation was requested 
                    if (worker.CancellationPending)
                    {
                        dwea.Cancel = true;
                        return lFileInfo;
                    }
                }

                // The guard keeps Remove off an empty buffer. The buffer's last character is
                // dropped before splitting: replies "a|b|" and "c|" form "a|b|c|", which becomes
                // "a|b|c" and gives three files. Pieces here are not checked for blanks.
                if (repliesBuilder.Length != 0)
                {
                    repliesBuilder.Remove(repliesBuilder.Length - 1, 1);
                    String[] resultsPath = repliesBuilder.ToString().Split(new Char[] { '|' });

                    foreach (String s in resultsPath)
                    {
                        //cancel process if a cancellation was requested 
                        if (worker.CancellationPending)
                        {
                            dwea.Cancel = true;
                            return lFileInfo;
                        }

                        lFileInfo.Add(new FileInformation(s));
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }

            return lFileInfo;
        }


        /// <summary>
        /// Same flow as the DirInfo listing: one helper call, a split on '|', blank pieces skipped,
        /// and exceptions logged with the partial list returned.
        /// </summary>
        public IList<FileInformation> EnumerateFiles(String pattern, SearchOption options)
        {
            List<FileInformation> lFileInfo = new List<FileInformation>(10);

            try
            {
                String resultPath = String.Empty;
                int recursive = 0;

                switch (options)
                {
                    case SearchOption.TopDirectoryOnly:
                        recursive = 0;
                        break;

                    case SearchOption.AllDirectories:
                        recursive = 1;
                        break;

                }

                resultPath = COMHelper.SysUtils.EnumerateFiles(dirPath, pattern, recursive);

                String[] filesNames = resultPath.Split(new Char[] { '|' });
                foreach (String s in filesNames)
                {
                    if (!String.IsNullOrWhiteSpace(s))
                    {
                        lFileInfo.Add(new FileInformation(s));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex);
            }

            return lFileInfo;
        }
    }
}
