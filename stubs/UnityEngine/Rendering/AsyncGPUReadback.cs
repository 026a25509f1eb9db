// Stand-in of the Unity engine (UnityEngine.Rendering.AsyncGPUReadbackRequest), written for this
// project: there is no GPU here, so a request is done at once, without error.
namespace UnityEngine.Rendering
{
	public struct AsyncGPUReadbackRequest
	{
		public bool done => true;
		public bool hasError => false;
		public void Update() { }
	}
}
