/*
 * Holds one drive's description as built by DriveHelper, keeping sizes in gigabytes and deriving
 * the display name, used space and a free-space summary from them.
 */
#region Using directives

using System;
using System.Windows;
#endregion

namespace PCSpeedUp.Misc
{
  public class DriveInfo
  {
    /// <summary>
    /// Bytes per gigabyte, 1073741824, which still fits in an int, so the constant expression does
    /// not overflow.
    /// </summary>
    private long driveSpaceCoFactor = 1024 * 1024 * 1024;
    private double m_TotalSpace;
    private double m_FreeSpace;
    private DriveType driveType;
    private DirInfo directoryInfo;
    public string VolumeName { get; set; }
    public dynamic DriveLetter { get; set; }
    public string Name
    {
      get
      {
        return string.Format("{0}:", DriveLetter);
      }
    }
    public double TotalSpace
    {
      get
      {
        return m_TotalSpace;
      }
      set
      {
        // Takes bytes and stores gigabytes, e.g. 536870912000 becomes 500.0; the getter returns
        // gigabytes, so feeding its value back in would divide twice.
        m_TotalSpace = Convert.ToDouble(value) / driveSpaceCoFactor;
      }
    }
    public double FreeSpace
    {
      get
      {
        return m_FreeSpace;
      }
      set
      {
        m_FreeSpace = Convert.ToDouble(value) / driveSpaceCoFactor;
      }
    }
    public DriveType DriveType
    {
      get
      {
        return driveType;
      }
      set
      {
        driveType = value;
      }
    }
    public double UsedSpace
    {
      get
      {
        return TotalSpace - FreeSpace;
      }
    }
    public string SpaceIndicator
    {
      get
      {
        // One decimal place each, e.g. 12.5 free of 500.0 gives "12.5 GB free of 500.0 GB".
        return string.Format("{0:0.0} GB free of {1:0.0} GB", FreeSpace, TotalSpace);
      }
    }
    public static DriveInfo[] GetDrives()
    {
      // Queries the drives anew on each call; nothing is cached.
      return DriveHelper.GetDrivesInfo().ToArray();
    }
    public DirInfo RootDirectory
    {
      get
      {
        return directoryInfo;
      }
      set
      {
        directoryInfo = value;
      }
    }
  }
}
