/*
 * Problem kinds, with Unknown at zero and Toolbar at four.
 */
namespace PCSpeedUp
{
    public enum ProblemType
    {
        Unknown = 0,
        Registry,
        JunkFile,
        DiskFragmentation,
        Toolbar
    }
}
