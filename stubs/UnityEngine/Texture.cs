// Stand-in of the Unity engine (Texture, RenderTexture), written for this project: sizes and
// formats only, as nothing is rendered here. Texture2D (real pixels) is in Texture2D.cs.
namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, ARGBFloat = 11, R8 = 16, Default_HDR = 9, RGB565 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public int antiAliasing { get; set; } = 1;
		public bool useMipMap { get; set; }
		public bool autoGenerateMips { get; set; } = true;
		public bool enableRandomWrite { get; set; }
		public bool useDynamicScale { get; set; }
		public bool useDynamicScaleExplicit { get; set; }
		public Experimental.Rendering.GraphicsFormat graphicsFormat { get; set; }
		public Experimental.Rendering.GraphicsFormat depthStencilFormat { get; set; }
		public bool IsCreated() => created;
		bool created;
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
		public bool Create() { created = true; return true; }
		public void Release() => created = false;
		/// <summary>
		/// Every call makes a new texture and ReleaseTemporary only clears its created flag, with
		/// none of Unity's pooling and reuse.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) => new RenderTexture(width, height, depthBuffer, format);
		public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
	}
}
