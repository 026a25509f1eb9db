// Stand-in of the Unity engine (Collider2D, PolygonCollider2D, BoxCollider2D, CircleCollider2D),
// written for this project: colliders are shapes in the plane of the transform (x, y), with bounds
// and point tests, that Physics2D's queries cast against. There is no contact simulation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		/// <summary>The shape's outlines in world space (a circle as a polygon of 32 sides).</summary>
		internal abstract Vector2[][] WorldPaths();

		internal Vector2 ToWorld(Vector2 local) => transform.TransformPoint(local + offset);

		/// <summary>World axis-aligned box of the shape, flat at the transform's z.</summary>
		public virtual Bounds bounds {
			get {
				var b = new Bounds();
				bool first = true;
				foreach (var path in WorldPaths())
					foreach (var p in path) {
						var v = new Vector3(p.x, p.y, transform.position.z);
						if (first) { b = new Bounds(v, Vector3.zero); first = false; }
						else b.Encapsulate(v);
					}
				return first ? new Bounds(transform.position, Vector3.zero) : b;
			}
		}

		/// <summary>Whether a world point lies in the shape; a disabled collider is not in the world.</summary>
		public bool OverlapPoint(Vector2 point) => isActiveAndEnabled && Contains(point);

		/// <summary>Even-odd rule over every outline.</summary>
		internal virtual bool Contains(Vector2 p)
		{
			bool inside = false;
			foreach (var path in WorldPaths())
				for (int i = 0, j = path.Length - 1; i < path.Length; j = i++)
					if ((path[i].y > p.y) != (path[j].y > p.y) &&
						p.x < (path[j].x - path[i].x) * (p.y - path[i].y) / (path[j].y - path[i].y) + path[i].x)
						inside = !inside;
			return inside;
		}

		/// <summary>First crossing of the ray with the shape's outline within maxDistance; the normal faces the ray.</summary>
		internal virtual bool Cast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
		{
			distance = float.PositiveInfinity; normal = Vector2.zero;
			foreach (var path in WorldPaths())
				for (int i = 0; i < path.Length; i++) {
					Vector2 a = path[i], b = path[(i + 1) % path.Length];
					if (Geometry2D.RaySegment(origin, dir, a, b, out var t) && t <= maxDistance && t < distance) {
						distance = t;
						normal = Geometry2D.FacingNormal(b - a, dir);
					}
				}
			return distance <= maxDistance;
		}
	}

	public sealed class PolygonCollider2D : Collider2D
	{
		/// <summary>Local outlines; a new collider has one path, a pentagon, as Unity gives when there is no sprite.</summary>
		List<Vector2[]> paths = new List<Vector2[]> { Pentagon() };

		static Vector2[] Pentagon()
		{
			var p = new Vector2[5];
			for (int i = 0; i < 5; i++) {
				float a = (90f + 72f * i) * Mathf.Deg2Rad;
				p[i] = new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 0.5f;
			}
			return p;
		}

		/// <summary>Path 0, in local space.</summary>
		public Vector2[] points => paths.Count > 0 ? (Vector2[])paths[0].Clone() : Array.Empty<Vector2>();
		public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();
		/// <summary>Fills the list with the path's points; returns their count.</summary>
		public int GetPath(int index, List<Vector2> points)
		{
			points.Clear();
			points.AddRange(paths[index]);
			return points.Count;
		}
		/// <summary>Sets path index (local space); the paths before it are added empty if missing.</summary>
		public void SetPath(int index, Vector2[] points)
		{
			while (paths.Count <= index) paths.Add(Array.Empty<Vector2>());
			paths[index] = (Vector2[])points.Clone();
		}

		internal override Vector2[][] WorldPaths() => paths.ConvertAll(p => Array.ConvertAll(p, ToWorld)).ToArray();
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override Vector2[][] WorldPaths()
		{
			var h = size * 0.5f;
			return new[] { new[] { ToWorld(new Vector2(-h.x, -h.y)), ToWorld(new Vector2(h.x, -h.y)), ToWorld(new Vector2(h.x, h.y)), ToWorld(new Vector2(-h.x, h.y)) } };
		}
	}

	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		Vector2 WorldCenter => ToWorld(Vector2.zero);
		float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

		internal override Vector2[][] WorldPaths()
		{
			var p = new Vector2[32];
			Vector2 c = WorldCenter; float r = WorldRadius;
			for (int i = 0; i < p.Length; i++) {
				float a = i * 2f * Mathf.PI / p.Length;
				p[i] = c + new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * r;
			}
			return new[] { p };
		}

		public override Bounds bounds {
			get { float r = WorldRadius; Vector2 c = WorldCenter; return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(2 * r, 2 * r, 0f)); }
		}

		internal override bool Contains(Vector2 p) => (p - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;

		internal override bool Cast(Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
		{
			distance = float.PositiveInfinity; normal = Vector2.zero;
			Vector2 c = WorldCenter, oc = origin - c;
			float r = WorldRadius, b = Vector2.Dot(oc, dir), disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0f) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0f) t = -b + Mathf.Sqrt(disc);
			if (t < 0f || t > maxDistance) return false;
			distance = t;
			normal = (origin + dir * t - c).normalized;
			if (Vector2.Dot(normal, dir) > 0f) normal = -normal;
			return true;
		}
	}

	/// <summary>Plane geometry shared by the colliders and Physics2D.</summary>
	internal static class Geometry2D
	{
		public static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

		/// <summary>Where the ray origin + dir·t crosses the segment a-b (t ≥ 0); parallel segments never cross.</summary>
		public static bool RaySegment(Vector2 origin, Vector2 dir, Vector2 a, Vector2 b, out float t)
		{
			t = 0f;
			var e = b - a;
			float den = Cross(dir, e);
			if (Math.Abs(den) < 1e-12f) return false;
			var ao = a - origin;
			t = Cross(ao, e) / den;
			float u = Cross(ao, dir) / den;
			return t >= 0f && u >= 0f && u <= 1f;
		}

		/// <summary>Unit normal of an edge, turned to face against dir.</summary>
		public static Vector2 FacingNormal(Vector2 edge, Vector2 dir)
		{
			var n = new Vector2(-edge.y, edge.x).normalized;
			return Vector2.Dot(n, dir) > 0f ? -n : n;
		}
	}
}
