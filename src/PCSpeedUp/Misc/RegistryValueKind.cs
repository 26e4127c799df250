/*
 * Registry value kinds keep fixed numbers with gaps, such as MultiString 7 and QWord 11; the
 * option values combine as bit flags.
 */
using System;

namespace PCSpeedUp.Misc
{
    public enum RegistryValueKind
    {
        Unknown = 0,
        String = 1,
        ExpandString = 2,
        Binary = 3,
        DWord = 4,
        MultiString = 7,
        QWord = 11
    }
    [Flags]
    public enum RegistryValueOptions
    {
        None = 0,
        DoNotExpandEnvironmentNames = 1
    }
}
