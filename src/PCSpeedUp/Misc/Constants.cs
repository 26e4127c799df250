/*
 * Win32 values the helpers compare with.
 */
namespace PCSpeedUp.Misc
{
    public static class Constants
    {
        // Exit code reported for a process that has not ended.
        public const int STILL_ACTIVE = 259;
    }
}
