// Stand-in of the Unity engine (Camera), written for this project: a camera keeps its settings
// and maps points between world, viewport and screen; nothing is rendered.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Only the MainCamera tag is tested, while Unity's main also requires the camera to be
		/// enabled.
		/// </summary>
		public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(c => c.CompareTag("MainCamera"));
		/// <summary>
		/// In Unity, current is the camera that is rendering now and null otherwise, while here it
		/// is always main.
		/// </summary>
		public static Camera current => main;
		public static Camera[] allCameras => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None);
		public static int allCamerasCount => allCameras.Length;

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
		public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
		public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);
		/// <summary>
		/// Setting aspect is ignored, while Unity uses the set value until ResetAspect is called.
		/// </summary>
		public float aspect { get => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; set { } }
		public void Render() { }

		/// <summary>
		/// In perspective, the half height is taken at a fixed distance of 10, while Unity scales x
		/// and y with the point's depth.
		/// </summary>
		float HalfHeight => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 10f;

		public Vector3 WorldToViewportPoint(Vector3 world)
		{
			var local = transform.InverseTransformPoint(world);
			float hh = HalfHeight, hw = hh * aspect;
			return new Vector3(local.x / (2 * hw) + 0.5f, local.y / (2 * hh) + 0.5f, local.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 vp)
		{
			float hh = HalfHeight, hw = hh * aspect;
			return transform.TransformPoint(new Vector3((vp.x - 0.5f) * 2 * hw, (vp.y - 0.5f) * 2 * hh, vp.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 world) { var v = WorldToViewportPoint(world); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; } = true;
		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRateRatio = new RefreshRate { numerator = 60, denominator = 1 } };
		public static Resolution[] resolutions => new[] { new Resolution { width = 1280, height = 720 }, new Resolution { width = 1920, height = 1080 } };
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
		public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
	}

	public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }
	public struct RefreshRate { public uint numerator, denominator; public double value => denominator == 0 ? 0 : (double)numerator / denominator; }
	public struct Resolution
	{
		public int width, height;
		public RefreshRate refreshRateRatio;
		public int refreshRate => (int)refreshRateRatio.value;
		public override string ToString() => width + " x " + height;
	}
}
