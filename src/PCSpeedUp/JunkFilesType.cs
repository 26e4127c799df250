/*
 * Lists junk file groups, numbered from zero and ending with Other.
 */
namespace PCSpeedUp
{
    public enum JunkFilesType
    {
        TemporaryInternetFiles = 0,
        TemporaryFolders,
        JavaFiles,
        ChromeCache,
        FirefoxCache,
        Other
    }
}
