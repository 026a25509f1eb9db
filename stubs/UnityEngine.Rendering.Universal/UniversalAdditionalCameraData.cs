// Stand-in of the Universal Render Pipeline (UnityEngine.Rendering.Universal), written for this
// project: a camera's URP data keeps its camera stack (the overlay cameras drawn over it); nothing
// is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
	public class UniversalAdditionalCameraData : MonoBehaviour
	{
		readonly List<Camera> m_Cameras = new List<Camera>();

		public List<Camera> cameraStack => m_Cameras;
	}

	public static class CameraExtensions
	{
		/// <summary>The camera's URP data, added to it on first use.</summary>
		public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
		{
			var data = camera.GetComponent<UniversalAdditionalCameraData>();
			if (data == null) data = camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
			return data;
		}
	}
}
