/*
 * Lists the scope of an environment variable: process, user or machine.
 */
using System;

namespace PCSpeedUp.Misc
{
    public enum EnvironmentVariableTarget
    {
        Process = 0,
        User = 1,
        Machine = 2
    }
}
