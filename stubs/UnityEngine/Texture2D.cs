// Stand-in of the Unity engine (Texture2D, TextureFormat), written for this project: a texture
// keeps real pixels (RGBA floats), read and written by the game.
using System;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, R8 = 63, RGBAFloat = 20, RGBAHalf = 17, RFloat = 18 }

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }
		public bool isReadable => true;
		/// <summary>
		/// Always 1, even when the texture was made with mipChain true, where Unity counts the full
		/// mip chain.
		/// </summary>
		public int mipmapCount => 1;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height, format, mipChain, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}

		public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); var p = new Color[16]; Array.Fill(p, Color.white); t.SetPixels(p); return t; } }
		public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); var p = new Color[16]; Array.Fill(p, Color.black); t.SetPixels(p); return t; } }

		/// <summary>
		/// Out-of-range coordinates are always clamped here, whatever wrapMode says, whereas Unity
		/// applies the wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)MathF.Floor(x), y0 = (int)MathF.Floor(y);
			float fx = x - x0, fy = y - y0;
			var a = Color.LerpUnclamped(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			var b = Color.LerpUnclamped(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.LerpUnclamped(a, b, fy);
		}
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			var r = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: wrong array size");
			Array.Copy(colors, pixels, pixels.Length);
		}
		public void SetPixels(int x, int y, int w, int h, Color[] colors)
		{
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]);
		}
		public Color32[] GetPixels32() => Array.ConvertAll(pixels, c => (Color32)c);
		public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => (Color)c));
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Reinitialize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; return true; }
		public bool Reinitialize(int w, int h, TextureFormat f, bool mip) { format = f; return Reinitialize(w, h); }
		public void Resize(int w, int h) => Reinitialize(w, h);
		/// <summary>
		/// Both ReadPixels overloads have empty bodies, so pixels stay unchanged, whereas Unity
		/// copies them from RenderTexture.active.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
	}
}
