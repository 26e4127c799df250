/*
 * One detected piece of a toolbar: an uninstaller, a file, a folder or a registry key or value.
 */
namespace PCSpeedUp
{
    public class BrowserExtensionProblem : RegistryProblem
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public BrowserType TypeOfBrowser { get; set; }
        public ExtensionType ExtensionType { get; set; }
        public PCSpeedUp.Status ExtensionStatus { get; set; }
        public bool Silent { get; set; }
    }
}
