// Stand-in of the Unity engine (Sprite, Material, Shader), written for this project: assets that
// keep the values the game sets and reads back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		/// <summary>
		/// The bounds are always centred on the origin and ignore pivot, whereas Unity offsets the
		/// centre according to the sprite's pivot.
		/// </summary>
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		/// <summary>
		/// This always returns a new Shader for any name, never null, whereas Unity returns null
		/// when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
			return id;
		}
		public static void SetGlobalFloat(string name, float value) => globals[PropertyToID(name)] = value;
		public static void SetGlobalFloat(int id, float value) => globals[id] = value;
		public static void SetGlobalVector(string name, Vector4 value) => globals[PropertyToID(name)] = value;
		public static void SetGlobalVector(int id, Vector4 value) => globals[id] = value;
		public static void SetGlobalColor(string name, Color value) => globals[PropertyToID(name)] = value;
		public static void SetGlobalTexture(string name, Texture value) => globals[PropertyToID(name)] = value;
		public static void SetGlobalTexture(int id, Texture value) => globals[id] = value;
		public static float GetGlobalFloat(string name) => globals.TryGetValue(PropertyToID(name), out var v) && v is float f ? f : 0f;
		public static Vector4 GetGlobalVector(string name) => globals.TryGetValue(PropertyToID(name), out var v) && v is Vector4 f ? f : default;
		internal static readonly Dictionary<int, object> globals = new Dictionary<int, object>();
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> props = new Dictionary<int, object>();
		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; foreach (var p in source.props) props[p.Key] = p.Value; }
		public bool HasProperty(string name) => props.ContainsKey(Shader.PropertyToID(name));
		public bool HasProperty(int id) => props.ContainsKey(id);
		public void SetFloat(string name, float v) => props[Shader.PropertyToID(name)] = v;
		public void SetFloat(int id, float v) => props[id] = v;
		public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
		public float GetFloat(int id) => props.TryGetValue(id, out var v) && v is float f ? f : 0f;
		public void SetInt(string name, int v) => SetFloat(name, v);
		public int GetInt(string name) => (int)GetFloat(name);
		public void SetColor(string name, Color v) => props[Shader.PropertyToID(name)] = v;
		public void SetColor(int id, Color v) => props[id] = v;
		public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
		public Color GetColor(int id) => props.TryGetValue(id, out var v) && v is Color c ? c : Color.white;
		public void SetVector(string name, Vector4 v) => props[Shader.PropertyToID(name)] = v;
		public void SetVector(int id, Vector4 v) => props[id] = v;
		public Vector4 GetVector(string name) => GetVector(Shader.PropertyToID(name));
		public Vector4 GetVector(int id) => props.TryGetValue(id, out var v) && v is Vector4 c ? c : default;
		public void SetTexture(string name, Texture t) => props[Shader.PropertyToID(name)] = t;
		public void SetTexture(int id, Texture t) => props[id] = t;
		public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
		public Texture GetTexture(int id) => props.TryGetValue(id, out var v) ? v as Texture : null;
		public void EnableKeyword(string k) => props[Shader.PropertyToID("kw:" + k)] = true;
		public void DisableKeyword(string k) => props.Remove(Shader.PropertyToID("kw:" + k));
		public bool IsKeywordEnabled(string k) => props.ContainsKey(Shader.PropertyToID("kw:" + k));
	}
}
