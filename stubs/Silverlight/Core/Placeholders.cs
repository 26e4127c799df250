// Stand-in for Silverlight 5 namespaces the app only imports (System.Windows.dll, System.Windows.Browser.dll):
// one type each so the using lines compile.
namespace System.Windows.Ink
{
    public sealed class DrawingAttributes
    {
    }
}

namespace System.Windows.Documents
{
    public sealed class LineBreak
    {
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
    }
}
