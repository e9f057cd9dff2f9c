// Stand-in for SDK namespaces the scripts import but never use (Parse SDK, Mopsicus plugins, galrira utils).
// A namespace only exists for other assemblies when it holds a type, hence one internal marker in each.
namespace Parse
{
    internal static class NamespaceMarker
    {
    }
}

namespace Mopsicus.Plugins
{
    internal static class NamespaceMarker
    {
    }
}

namespace galrira.Unity.Utils
{
    internal static class NamespaceMarker
    {
    }
}
