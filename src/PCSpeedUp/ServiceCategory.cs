/*
 * Groups services by purpose, from Unknown at zero through Fax, each numbered one above the one
 * before.
 */
namespace PCSpeedUp
{
    public enum ServiceCategory
    {
        Unknown = 0,
        RemoteDesktop,
        ShareFiles,
        LocalArea,
        UserAccount,
        ScheduledTasks,
        Telnet,
        Printer,
        Indexes,
        Offline,
        Firewall,
        VMachine,
        Home,
        ParentControl,
        SmartCard,
        Network,
        Fax
    }
}
