// Stand-in of the Unity engine (Renderer, MeshRenderer, SpriteRenderer, LineRenderer,
// MaterialPropertyBlock), written for this project: renderers draw nothing here; they keep the
// material, colour, size and points that the game sets and reads back. Reading `material` gives
// the renderer its own copy of the shared material, once, as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material shared;
		bool owned;
		MaterialPropertyBlock block;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		public Material sharedMaterial {
			get => shared;
			set { shared = value; owned = false; }
		}
		/// <summary>The renderer's own material: a copy of the shared one made on first use.</summary>
		public Material material {
			get {
				if (shared == null || owned) return shared;
				shared = new Material(shared) { name = shared.name + " (Instance)" };
				owned = true;
				return shared;
			}
			set { shared = value; owned = true; }
		}

		/// <summary>Copies the renderer's block into dest (cleared when it has none).</summary>
		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.Clear();
			if (block != null) dest.CopyFrom(block);
		}
		/// <summary>Keeps a copy of the block; null removes it.</summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			if (properties == null) { block = null; return; }
			block = new MaterialPropertyBlock();
			block.CopyFrom(properties);
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		Sprite m_Sprite;
		/// <summary>Setting a sprite sizes the renderer to it.</summary>
		public Sprite sprite {
			get => m_Sprite;
			set { m_Sprite = value; if (value != null) size = value.bounds.size; }
		}
		/// <summary>The drawn size, for sliced and tiled draw modes.</summary>
		public Vector2 size { get; set; } = Vector2.one;
		public Color color { get; set; } = Color.white;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] points = Array.Empty<Vector3>();
		public int positionCount {
			get => points.Length;
			set => Array.Resize(ref points, Math.Max(0, value));
		}
		/// <summary>Sets as many points as both the line and the array hold.</summary>
		public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
	}

	public sealed class MaterialPropertyBlock
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		public void Clear() => values.Clear();
		internal void CopyFrom(MaterialPropertyBlock other) { foreach (var p in other.values) values[p.Key] = p.Value; }
		public void SetColor(string name, Color value) => values[Shader.PropertyToID(name)] = value;
		/// <summary>Black when the block has no such colour.</summary>
		public Color GetColor(string name) => values.TryGetValue(Shader.PropertyToID(name), out var v) && v is Color c ? c : default;
	}
}
