/*
 * Two detections are equal when name, browser, kind and location all match.
 */
using System;
using System.Collections.Generic;

namespace PCSpeedUp
{
    /// <summary>
    /// Treats two detections as equal by value, so one found twice through different objects counts
    /// once.
    /// </summary>
    public class BrowserExtensionComparer : IEqualityComparer<BrowserExtensionProblem>
    {
        public bool Equals(BrowserExtensionProblem x, BrowserExtensionProblem y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            // String == is ordinal and case-sensitive, so Name "Toolbar" and "toolbar" make two
            // different entries.
            return x.Name == y.Name && x.TypeOfBrowser == y.TypeOfBrowser && x.ExtensionType == y.ExtensionType && x.Location == y.Location;
        }

        /// <summary>
        /// Hashes the same four fields Equals compares, which keeps equal objects in the same
        /// bucket.
        /// </summary>
        public int GetHashCode(BrowserExtensionProblem obj)
        {
            return HashCode.Combine(obj.Name, obj.TypeOfBrowser, obj.ExtensionType, obj.Location);
        }
    }
}
