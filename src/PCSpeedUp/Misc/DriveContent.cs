/*
 * Plain data holder for one drive entry: its name, its type and its path.
 */
using System.IO;

namespace PCSpeedUp.Misc
{
    public class DriveContent
    {
        public string DriveContentName { get; set; }
        public string DriveContentType { get; set; }
        public string Path { get; set; }
    }
}
