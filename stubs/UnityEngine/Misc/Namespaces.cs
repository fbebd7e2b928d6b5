// Stand-in for the UnityEngine namespaces src imports but takes no names from (Networking, Networking.Types, Networking.Match, AI, Assertions): one internal class each so the namespace exists.
namespace UnityEngine.Networking
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Networking.Types
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Networking.Match
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.AI
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Assertions
{
	internal static class NamespaceMarker { }
}
