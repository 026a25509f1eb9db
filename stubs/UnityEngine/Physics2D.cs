// Stand-in of the Unity engine (Physics2D, RaycastHit2D, ContactFilter2D, Rigidbody2D), written for
// this project: ray and box casts over the enabled colliders of the live scene, with Unity's
// default that a query starting inside a collider hits it at distance 0. Bodies keep their
// velocity; there is no dynamics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Vector2 normal { get; set; }
		public float distance { get; set; }
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public struct ContactFilter2D
	{
		public bool useLayerMask;
		public LayerMask layerMask;
		public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
		internal bool Passes(Collider2D c) => !useLayerMask || (layerMask.value & (1 << c.gameObject.layer)) != 0;
	}

	public static class Physics2D
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

		static IEnumerable<Collider2D> Colliders(Func<Collider2D, bool> pass) =>
			Object.FindObjectsByType<Collider2D>(FindObjectsSortMode.InstanceID).Where(pass);
		static Func<Collider2D, bool> Mask(int layerMask) => c => (layerMask & (1 << c.gameObject.layer)) != 0;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
			RayHits(origin, direction, distance, Mask(layerMask)).FirstOrDefault();

		/// <summary>Hits sorted by distance, as many as results holds; returns their count.</summary>
		public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) =>
			Fill(RayHits(origin, direction, distance, contactFilter.Passes), results);

		/// <summary>Sweeps the box (turned by angle degrees) along direction: hits sorted by distance, as many as results holds.</summary>
		public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) =>
			Fill(BoxHits(origin, size, angle, direction, distance, contactFilter.Passes), results);

		static int Fill(IEnumerable<RaycastHit2D> hits, RaycastHit2D[] results)
		{
			int n = 0;
			foreach (var h in hits) {
				if (n >= results.Length) break;
				results[n++] = h;
			}
			return n;
		}

		static RaycastHit2D Hit(Collider2D c, Vector2 point, Vector2 normal, float t) => new RaycastHit2D { collider = c, point = point, normal = normal, distance = t };

		static List<RaycastHit2D> RayHits(Vector2 origin, Vector2 direction, float distance, Func<Collider2D, bool> pass)
		{
			var dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Colliders(pass)) {
				if (c.Contains(origin)) hits.Add(Hit(c, origin, -dir, 0f));
				else if (c.Cast(origin, dir, distance, out var t, out var n)) hits.Add(Hit(c, origin + dir * t, n, t));
			}
			return hits.OrderBy(h => h.distance).ToList();
		}

		static List<RaycastHit2D> BoxHits(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, Func<Collider2D, bool> pass)
		{
			var dir = direction.normalized;
			var rot = Quaternion.Euler(0f, 0f, angle);
			var h = size * 0.5f;
			var box = new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
				.Select(p => origin + (Vector2)(rot * p)).ToArray();
			var hits = new List<RaycastHit2D>();
			foreach (var c in Colliders(pass)) {
				var paths = c.WorldPaths();
				if (Overlaps(box, c, paths, out var contact)) { hits.Add(Hit(c, contact, -dir, 0f)); continue; }
				float best = float.PositiveInfinity; Vector2 point = default, normal = default;
				// a corner of the box meets an edge of the shape
				foreach (var corner in box)
					foreach (var path in paths)
						for (int i = 0; i < path.Length; i++) {
							Vector2 a = path[i], b = path[(i + 1) % path.Length];
							if (Geometry2D.RaySegment(corner, dir, a, b, out var t) && t < best) { best = t; point = corner + dir * t; normal = Geometry2D.FacingNormal(b - a, dir); }
						}
				// a vertex of the shape meets an edge of the box
				foreach (var path in paths)
					foreach (var v in path)
						for (int i = 0; i < box.Length; i++) {
							Vector2 a = box[i], b = box[(i + 1) % box.Length];
							if (Geometry2D.RaySegment(v, -dir, a, b, out var t) && t < best) { best = t; point = v; normal = Geometry2D.FacingNormal(b - a, dir); }
						}
				if (best <= distance) hits.Add(Hit(c, point, normal, best));
			}
			return hits.OrderBy(x => x.distance).ToList();
		}

		/// <summary>Whether the box and the shape already overlap, with a point they share.</summary>
		static bool Overlaps(Vector2[] box, Collider2D c, Vector2[][] paths, out Vector2 contact)
		{
			contact = default;
			foreach (var corner in box) if (c.Contains(corner)) { contact = corner; return true; }
			foreach (var path in paths)
				foreach (var v in path) if (InConvex(box, v)) { contact = v; return true; }
			foreach (var path in paths)
				for (int i = 0; i < path.Length; i++)
					for (int j = 0; j < box.Length; j++) {
						Vector2 a = path[i], b = path[(i + 1) % path.Length];
						if (Geometry2D.RaySegment(box[j], box[(j + 1) % box.Length] - box[j], a, b, out var t) && t <= 1f) { contact = box[j] + (box[(j + 1) % box.Length] - box[j]) * t; return true; }
					}
			return false;
		}

		static bool InConvex(Vector2[] poly, Vector2 p)
		{
			float sign = 0f;
			for (int i = 0; i < poly.Length; i++) {
				float s = Geometry2D.Cross(poly[(i + 1) % poly.Length] - poly[i], p - poly[i]);
				if (s == 0f) continue;
				if (sign == 0f) sign = s;
				else if (Math.Sign(s) != Math.Sign(sign)) return false;
			}
			return true;
		}
	}

	public sealed class Rigidbody2D : Component
	{
		/// <summary>The body's place is its transform's.</summary>
		public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
		public Vector2 velocity { get; set; }
	}
}
