/*
 * Names browser kinds; None, at zero, is the default value.
 */
namespace PCSpeedUp
{
    public enum BrowserType
    {
        None = 0,
        IE = 1,
        Firefox = 2,
        Chrome = 3
    }
}
