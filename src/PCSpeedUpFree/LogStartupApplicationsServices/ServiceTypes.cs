// The service reference's data classes (absent from the repo), rebuilt from their callers; XML element order as declared here.
using System;
using System.Xml.Serialization;

namespace PCSpeedUpFree.LogStartupApplicationsServices
{
    /// <summary>
    /// Every class here shares this XML namespace and puts Order on each element. XmlSerializer
    /// rejects a type where only some members have an Order, so a new member needs one too.
    /// </summary>
    [XmlType(Namespace = "http://tempuri.org/")]
    public class StartupAppResult
    {
        /// <summary>
        /// Element names are taken from the property names, so renaming a property changes the XML
        /// it reads and writes.
        /// </summary>
        [XmlElement(Order = 0)] public string FileHash { get; set; }
        [XmlElement(Order = 1)] public int DefaultAction { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class StartupAppAction
    {
        /// <summary>
        /// Unlike StartupAppResult, these names are lower-case, and the elements keep that
        /// spelling.
        /// </summary>
        [XmlElement(Order = 0)] public string fileHash { get; set; }
        [XmlElement(Order = 1)] public int action { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class StartupAppActionInfo
    {
        [XmlElement(Order = 0)] public string FileHash { get; set; }
        [XmlElement(Order = 1)] public int Action { get; set; }
        /// <summary>
        /// Count is a plain int that travels with each FileHash and Action pair.
        /// </summary>
        [XmlElement(Order = 2)] public int Count { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class StartupAppActionDetail
    {
        [XmlElement(Order = 0)] public string FileHash { get; set; }
        [XmlElement(Order = 1)] public string Description { get; set; }
        [XmlElement(Order = 2)] public string Question { get; set; }
        [XmlElement(Order = 3)] public string QuestionParams { get; set; }
        [XmlElement(Order = 4)] public string Note { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class BackgroundApp
    {
        /// <summary>
        /// The background-app classes use Hash where the startup-app classes use FileHash.
        /// </summary>
        [XmlElement(Order = 0)] public string Hash { get; set; }
        [XmlElement(Order = 1)] public string CompanyName { get; set; }
        [XmlElement(Order = 2)] public string DisplayName { get; set; }
        [XmlElement(Order = 3)] public string Services { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class BackgroundAppResult
    {
        [XmlElement(Order = 0)] public string Hash { get; set; }
        [XmlElement(Order = 1)] public int DefaultAction { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class BackgroundAppAction
    {
        [XmlElement(Order = 0)] public string Hash { get; set; }
        [XmlElement(Order = 1)] public int action { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class BackgroundAppActionInfo
    {
        [XmlElement(Order = 0)] public string Hash { get; set; }
        [XmlElement(Order = 1)] public int Action { get; set; }
        [XmlElement(Order = 2)] public int Count { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class PCInfo
    {
        [XmlElement(Order = 0)] public string UniqueID { get; set; }
        [XmlElement(Order = 1)] public string OSInfo { get; set; }
        /// <summary>
        /// As a byte, OSBits holds only 0 to 255, and RAMSize is a long, so sizes above 2 GB fit.
        /// </summary>
        [XmlElement(Order = 2)] public byte OSBits { get; set; }
        [XmlElement(Order = 3)] public string CPUInfo { get; set; }
        [XmlElement(Order = 4)] public long RAMSize { get; set; }
    }

    [XmlType(Namespace = "http://tempuri.org/")]
    public class BoottimeInfo
    {
        /// <summary>
        /// XmlSerializer writes this DateTime as an xs:dateTime string.
        /// </summary>
        [XmlElement(Order = 0)] public DateTime IdleAt { get; set; }
        /// <summary>
        /// These three are shorts, so each holds at most 32767.
        /// </summary>
        [XmlElement(Order = 1)] public short LoginToIdle { get; set; }
        [XmlElement(Order = 2)] public short WinlogonToIdle { get; set; }
        [XmlElement(Order = 3)] public short UptimeAtIdle { get; set; }
        /// <summary>
        /// As an sbyte, CacheActive ranges from -128 to 127.
        /// </summary>
        [XmlElement(Order = 4)] public sbyte CacheActive { get; set; }
    }

    // No member is used anywhere.
    [XmlType(Namespace = "http://tempuri.org/")]
    public class DriveInfo
    {
    }
}
