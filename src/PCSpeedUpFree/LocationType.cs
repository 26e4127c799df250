/*
 * Location kinds start at one, so a default zero matches none of them.
 */
namespace PCSpeedUpFree
{
    public enum LocationType
    {
        Registry = 1,
        File,
        Service
    }
}
