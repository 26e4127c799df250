using System;

namespace PCSpeedUp.Misc
{
    /// <summary>
    /// Name, extension and size of a path written as "path" or "path?length".
    /// </summary>
    public class FileInformation
    {
        private string filePath;
        private long length;
        private string name;
        private string extension;
        private string fullName;

        public FileInformation(string filePath)
        {
            Initialize(filePath);
        }

        #region Properties
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }

        public string Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public long Length
        {
            get { return length; }
            set { length = value; }
        }
        #endregion Properties

        #region Private Methods
        private void Initialize(string filePath)
        {
            // Remove the spaces (that user may have entered by mistake) 
            // and the trailing '\' or '/', as they create problems later on (a leading '/' is the
            // root of an absolute path on this machine).
            // Also remove the file-length from the file-path, if any.
            string[] parts = filePath.Split(new char[] { '?' });
            // Split on '?' keeps only the first two parts; a path without '?' gives one part.
            this.fullName = this.filePath = parts[0].Trim().TrimEnd(new char[] { '\\', '/' });

            // Split name and ext
            int offset = fullName.LastIndexOfAny(new char[] { '\\', '/' });
            // The check is greater than zero, so a separator at index 0 leaves the whole string as
            // the name.
            if (offset > 0)
            {
                name = fullName.Substring(offset + 1);
            }
            else
            {
                name = fullName;
            }

            // Searched in the name alone, so "dir.v2\file" has no extension; with no dot,
            // Extension stays null.
            offset = name.LastIndexOf('.');
            if (offset > 0)
            {
                extension = name.Substring(offset + 1);
            }

            // A missing or unparsable length falls back to asking COMHelper for the real file
            // size.
            if (parts.Length <= 1 || !long.TryParse(parts[1], out length))
            {
                length = COMHelper.SysUtils.GetFileLength(fullName);
            }
        }
        #endregion Private Methods
    }
}
