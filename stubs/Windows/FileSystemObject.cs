// Stand-in for the Scripting.FileSystemObject automation object (its Drives collection, from this machine's mounts).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace WindowsStandIn
{
    [ProgId("Scripting.FileSystemObject")]
    public class FileSystemObject : IDisposable
    {
        // Ready disk-like mounts with a size, lettered C, D, ... in mount order ("/" first).
        public List<FsoDrive> Drives
        {
            get
            {
                List<FsoDrive> drives = new List<FsoDrive>();
                foreach (System.IO.DriveInfo mount in System.IO.DriveInfo.GetDrives().OrderBy(d => d.Name == "/" ? 0 : 1))
                {
                    int type = Array.IndexOf(new[] { System.IO.DriveType.Unknown, System.IO.DriveType.Removable, System.IO.DriveType.Fixed,
                        System.IO.DriveType.Network, System.IO.DriveType.CDRom, System.IO.DriveType.Ram }, mount.DriveType);
                    // Unlike the real Drives collection, which lists every drive under its own
                    // letter, including RAM disks and drives that are not ready, this stub skips
                    // unknown, RAM, not-ready and zero-size mounts, letters the rest from C in
                    // order and stops after Z.
                    if (type < 1 || type == 5 || !mount.IsReady || mount.TotalSize == 0 || drives.Count == 24)
                    {
                        continue;
                    }
                    drives.Add(new FsoDrive
                    {
                        DriveLetter = ((char)('C' + drives.Count)).ToString(),
                        DriveType = type,
                        VolumeName = mount.VolumeLabel,
                        TotalSize = mount.TotalSize,
                        FreeSpace = mount.AvailableFreeSpace
                    });
                }
                return drives;
            }
        }

        public void Dispose()
        {
        }
    }

    public class FsoDrive
    {
        public string DriveLetter { get; set; }
        public int DriveType { get; set; }      // 0 unknown, 1 removable, 2 fixed, 3 network, 4 CD-ROM, 5 RAM disk
        public string VolumeName { get; set; }
        public long TotalSize { get; set; }
        public long FreeSpace { get; set; }
    }
}
