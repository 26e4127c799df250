/*
 * An empty abstract base for scanners, with only a protected parameterless constructor.
 */
namespace PCSpeedUp.Scanners
{
    public abstract class ScannerBase
    {
        protected ScannerBase()
        {
        }
    }
}
