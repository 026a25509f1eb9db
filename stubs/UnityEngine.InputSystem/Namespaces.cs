// Stand-in of Unity's Input System package, written for this project: the sub-namespaces that the
// game imports without naming anything in them (Layouts, UI) exist so its `using` lines resolve.
namespace UnityEngine.InputSystem.Layouts
{
	internal static class NamespaceAnchor { }
}

namespace UnityEngine.InputSystem.UI
{
	internal static class NamespaceAnchor { }
}
