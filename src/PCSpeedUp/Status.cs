/*
 * Four status values, numbered from SCAN at zero through SELECTED.
 */
namespace PCSpeedUp
{
    public enum Status
    {
        SCAN = 0,
        FIX,
        DETECTED,
        SELECTED
    }
}
