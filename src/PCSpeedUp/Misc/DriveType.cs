/*
 * Lists drive kinds from Unknown at zero through Ram, each one higher.
 */
namespace PCSpeedUp.Misc
{
    public enum DriveType
    {
        Unknown = 0,
        NoRootDirectory,
        Removable,
        Fixed,
        Network,
        CDRom,
        Ram
    }
}
