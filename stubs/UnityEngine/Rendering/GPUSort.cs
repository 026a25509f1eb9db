// Stand-in of the Unity engine (UnityEngine.Rendering.GPUSort), written for this project: a GPU sort
// helper that no caller runs here; the type exists for a `using static` line.
namespace UnityEngine.Rendering
{
	public struct GPUSort { }
}
