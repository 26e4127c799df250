/*
 * Holds the version-resource strings of one file, fetched through
 * COMHelper.SysUtils.GetFileVersionInfo. Instances come only from GetVersionInfo, because the
 * constructor is private. The constructor fetches the data at once and splits it into seven fields
 * in a fixed order. If the returned text is blank, every property except FileName stays null, and
 * all properties are read-only.
 */
using System;

namespace PCSpeedUp.Misc
{
    public class FileVersionInfo
    {
        private string filePath;
        private string comments;
        private string companyName;
        private string fileDescription;
        private string fileVersion;
        private string language;
        private string productName;
        private string productVersion;

        private FileVersionInfo(string filePath)
        {
            this.filePath = filePath;
            init();
        }

        #region Properties
        public string Comments
        {
            get { return comments; }
        }

        public string CompanyName
        {
            get { return companyName; }
        }

        public string FileDescription
        {
            get { return fileDescription; }
        }

        public string FileName
        {
            get { return filePath; }
        }

        public string FileVersion
        {
            get { return fileVersion; }
        }

        public string Language
        {
            get { return language; }
        }

        public string ProductName
        {
            get { return productName; }
        }

        public string ProductVersion
        {
            get { return productVersion; }
        }
        #endregion Properties

        #region Private methods
        private void init()
        {
            string versionInfo = COMHelper.SysUtils.GetFileVersionInfo(filePath);
            if (!String.IsNullOrWhiteSpace(versionInfo))
            {
                // StringSplitOptions.None keeps empty fields, so positions do not shift:
                // "a^^^^^^b" splits into "a", "", "b". The field order is language, file version,
                // description, product name, product version, company, comments.
                string[] fields = versionInfo.Split(new string[] { "^^^" }, StringSplitOptions.None);

                language = fields[0];
                fileVersion = fields[1];
                fileDescription = fields[2];
                productName = fields[3];
                productVersion = fields[4];
                companyName = fields[5];
                comments = fields[6];
            }
        }
        #endregion Private methods

        #region Public methods
        public static FileVersionInfo GetVersionInfo(string fileName)
        {
            return new FileVersionInfo(fileName);
        }

        /// <summary>
        /// Writes the fields in the same order as the split, joined by commas. A null field becomes
        /// empty text, and values are written as they are.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3},{4},{5},{6}", 
                language, fileVersion, fileDescription, productName, productVersion, companyName, comments);
        }
        #endregion Public methods
    }
}
