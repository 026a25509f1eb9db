// Stand-in of the Unity engine (Graphics), written for this project: no shader runs here. A blit
// makes its target the active render target (created if it was not), as Unity's does, without
// pixels; CopyTexture copies the pixels of one Texture2D into another of the same size.
namespace UnityEngine
{
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			if (dest != null && !dest.IsCreated()) dest.Create();
			RenderTexture.active = dest;
		}

		public static void CopyTexture(Texture src, Texture dst)
		{
			if (src.width != dst.width || src.height != dst.height) {
				Debug.LogError("Graphics.CopyTexture called with mismatching texture sizes (src " + src.width + "x" + src.height + " dst " + dst.width + "x" + dst.height + ")");
				return;
			}
			if (src is Texture2D s && dst is Texture2D d) d.SetPixels(s.GetPixels());
		}
	}
}
