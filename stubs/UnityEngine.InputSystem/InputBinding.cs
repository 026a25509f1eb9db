// Stand-in of Unity's Input System package (InputBinding), written for this project: a binding
// names controls by path; an override path, when set, stands in for the path. A composite binding
// ("2DVector") is followed by its parts ("Up", "Down", "Left", "Right").
namespace UnityEngine.InputSystem
{
	public struct InputBinding
	{
		public string name { get; set; }
		public string path { get; set; }
		public string overridePath { get; set; }
		public string effectivePath => overridePath ?? path;
		public bool isComposite { get; set; }
		public bool isPartOfComposite { get; set; }

		public override string ToString() => (isPartOfComposite ? name + ":" : "") + effectivePath;
	}
}
