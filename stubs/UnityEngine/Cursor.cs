// Stand-in of the Unity engine (Cursor, CursorLockMode), written for this project: the mouse cursor's
// state as the game sets and reads it; there is no pointer to hide here.
namespace UnityEngine
{
	public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
		public static bool visible { get; set; } = true;
	}
}
