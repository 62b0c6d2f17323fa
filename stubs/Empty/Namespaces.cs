// Stands in for namespaces that src only imports (Unity Ads, Unity's EventSystems, a MiniJSON parser): nothing in them is used.
// A namespace without types is not seen from another assembly, so each holds one internal marker class.
namespace UnityEngine.Advertisements
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.EventSystems
{
	internal static class NamespaceMarker { }
}

namespace PayPal.MiniJSON
{
	internal static class NamespaceMarker { }
}
