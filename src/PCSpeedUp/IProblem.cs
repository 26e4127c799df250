/*
 * An implementing problem exposes its kind, selection, status and description, all of them
 * readable and settable.
 */
using System;

namespace PCSpeedUp
{
    public interface IProblem
    {
        ProblemType Type { set; get; }
        bool IsSelected { set; get; }
        string Status { set; get; }
        string Description { set; get; }

    }
}
