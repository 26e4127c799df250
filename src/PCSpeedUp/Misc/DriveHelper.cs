/*
 * Lists the system's drives by creating the COM Scripting.FileSystemObject through Silverlight
 * automation and walking its Drives collection. Each drive's numeric type code is mapped onto
 * DriveType, and its volume name, letter, sizes and root path are copied into a new DriveInfo. A
 * drive that throws while being read is skipped, so the returned list holds only the drives read
 * without error.
 */
#region Using directives

using System;
using System.Windows;
using System.Collections.Generic;
using System.Runtime.InteropServices.Automation;
#endregion

namespace PCSpeedUp.Misc
{
  /// <summary>
  /// Helper class, that provides all drives available at the system
  /// </summary>
  public static class DriveHelper
  {
    /// <summary>
    /// Gets the drives information.
    /// </summary>
    public static List<DriveInfo> GetDrivesInfo()
    {
      // Ten is only the starting capacity; the list grows if more drives exist.
      List<DriveInfo> listDriveInfo = new List<DriveInfo>(10);
      try
      {

        // If creating the object or reading Drives fails, the outer catch logs and reports it and
        // an empty list is returned.
        var fileSystem = AutomationFactory.CreateObject("Scripting.FileSystemObject");
        var drives = fileSystem.Drives;
        foreach (var drive in drives)
        {
          // The per-drive try means one failing drive is dropped while the loop goes on with the
          // rest.
          try
          {
            int driveType = drive.DriveType;
            DriveType type = DriveType.Unknown;
            // Maps the FileSystemObject type codes 0 to 5 onto DriveType; any other code falls
            // back to Unknown.
            switch (driveType)
            {
              case 0:
                type = DriveType.Unknown;
                break;

              case 1:
                type = DriveType.Removable;
                break;

              case 2:
                type = DriveType.Fixed;
                break;

              case 3:
                type = DriveType.Network;
                break;

              case 4:
                type = DriveType.CDRom;
                break;

              case 5:
                type = DriveType.Ram;
                break;

              default:
                type = DriveType.Unknown;
                break;
            }
            // TotalSize and FreeSpace arrive in bytes, and the DriveInfo setters convert them to
            // gigabytes.
            listDriveInfo.Add(new DriveInfo()
            {
              VolumeName = drive.VolumeName,
              DriveLetter = drive.DriveLetter,
              TotalSpace = drive.TotalSize,
              FreeSpace = drive.FreeSpace,
              DriveType = type,
              RootDirectory = new DirInfo(string.Format(@"{0}:\", drive.DriveLetter))
            });
          }
          catch (System.Runtime.InteropServices.COMException)
          {
          }
          catch (Exception ex)
          {
            Logger.Instance.LogException(ex);
          }
        }
      }
      catch (Exception ex)
      {
        Logger.Instance.LogAndReportException(ex);
      }
      return listDriveInfo;
    }
  }

}
