/*
 * Two window kinds: Services is zero and StartupManager is one.
 */
namespace PCSpeedUp
{
    public enum WindowType
    {
        Services = 0,
        StartupManager
    }
}
