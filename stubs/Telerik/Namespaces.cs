// Stand-in for the Telerik.WinControls namespaces that 012's RecordingPanel.Designer.cs names in
// using directives but takes no type from (Telerik UI for WinForms, which no registry serves): a
// using directive compiles only where its namespace holds a type, so each holds an empty one.
namespace Telerik.WinControls.Data
{
    internal static class Namespace
    {
    }
}

namespace Telerik.WinControls.Primitives
{
    internal static class Namespace
    {
    }
}

namespace Telerik.WinControls.Styles
{
    internal static class Namespace
    {
    }
}

namespace Telerik.WinControls.UI.Data
{
    internal static class Namespace
    {
    }
}
