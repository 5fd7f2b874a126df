// Stand-in for the root namespaces of the Syncfusion WPF suite: the code's `using Syncfusion;` and
// `using Syncfusion.Windows;` name them, and a namespace exists only where a type is.
namespace Syncfusion
{
    internal static class NamespaceMarker
    {
    }
}

namespace Syncfusion.Windows
{
    internal static class NamespaceMarker
    {
    }
}
