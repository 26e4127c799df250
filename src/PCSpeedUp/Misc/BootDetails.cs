/*
 * Holds one boot's idle time, timing figures and USB cache flag; ID is -1 until it is assigned.
 */
using System;
using PCSpeedUp.Misc;
using PCSpeedUp.Database;

namespace PCSpeedUp.Misc
{
    public class BootDetails
    {
        public long ID { get; set; }
        public DateTime Idle { get; set; }
        public double LoginToIdle { get; set; }
        public double WinlogonToIdle { get; set; }
        public double UptimeAtIdle { get; set; }
        public int USBCacheActive { get; set; }
        
        public BootDetails()
        {
            this.ID = -1;
        }
    }
}
