// Stand-in of the Unity engine, written for this project: the sub-namespaces that game files import
// without naming anything in them (Assertions, Diagnostics, SocialPlatforms, UIElements) exist so
// their `using` lines resolve.
namespace UnityEngine.Assertions
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.Diagnostics
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.SocialPlatforms
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.UIElements
{
	internal static class NamespaceAnchor { }
}
