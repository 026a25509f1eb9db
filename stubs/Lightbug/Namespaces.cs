// Stand-in of the Lightbug Character Controller Pro asset, written for this project: the game only
// imports its demo namespace (nothing in it is named), so the namespace exists and holds nothing.
namespace Lightbug.CharacterControllerPro.Demo
{
	internal static class NamespaceAnchor { }
}
