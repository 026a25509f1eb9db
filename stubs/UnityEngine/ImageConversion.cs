// Stand-in of the Unity engine (ImageConversion: Texture2D.EncodeToPNG / LoadImage), written for this
// project on StbImageSharp and StbImageWriteSharp. A texture's row 0 is its bottom row, a PNG's the top.
using System;
using System.IO;

namespace UnityEngine
{
	public static class ImageConversion
	{
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			int w = tex.width, h = tex.height;
			var px = tex.GetPixels32();
			var data = new byte[w * h * 4];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) {
					var c = px[y * w + x];
					int o = ((h - 1 - y) * w + x) * 4;
					data[o] = c.r; data[o + 1] = c.g; data[o + 2] = c.b; data[o + 3] = c.a;
				}
			using var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}

		/// <summary>Decodes a PNG or JPG into the texture, which takes the image's size (RGBA32); false, texture unchanged, when the data is no image.</summary>
		public static bool LoadImage(this Texture2D tex, byte[] data)
		{
			StbImageSharp.ImageResult img;
			try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			int w = img.Width, h = img.Height;
			var px = new Color32[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) {
					int o = ((h - 1 - y) * w + x) * 4;
					px[y * w + x] = new Color32(img.Data[o], img.Data[o + 1], img.Data[o + 2], img.Data[o + 3]);
				}
			tex.Reinitialize(w, h, TextureFormat.RGBA32, false);
			tex.SetPixels32(px);
			return true;
		}
	}
}
