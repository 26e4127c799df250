/*
 * Lists extension kinds; NONE is zero, followed by FILE through UNINSTALLER.
 */
namespace PCSpeedUp
{
    public enum ExtensionType
    {
        NONE = 0,
        FILE,
        FOLDER,
        REGISTRY,
        UNINSTALLER
    }
}
