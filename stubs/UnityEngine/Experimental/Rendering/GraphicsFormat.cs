// Stand-in of the Unity engine (UnityEngine.Experimental.Rendering.GraphicsFormat), written for this
// project: the texel formats that the game names.
namespace UnityEngine.Experimental.Rendering
{
	public enum GraphicsFormat { None = 0, R8G8B8A8_UNorm = 8, R32G32B32A32_SFloat = 52, D32_SFloat_S8_UInt = 94 }
}
