// Stand-in of Unity's 2D SpriteShape package (UnityEngine.U2D), written for this project: a
// controller keeps its spline (points with positions, tangents and tangent modes) for the game to
// edit and read back; the renderer is a plain renderer, no shape mesh is built.
using System;
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public enum ShapeTangentMode { Linear = 0, Continuous = 1, Broken = 2 }

	public class Spline
	{
		struct Point
		{
			public Vector3 position, leftTangent, rightTangent;
			public ShapeTangentMode mode;
		}

		readonly List<Point> points = new List<Point>();

		public int GetPointCount() => points.Count;
		public void Clear() => points.Clear();
		public void InsertPointAt(int index, Vector3 point) => points.Insert(index, new Point { position = point });

		public Vector3 GetPosition(int index) => points[index].position;
		public void SetPosition(int index, Vector3 point) => Edit(index, (ref Point p) => p.position = point);
		public ShapeTangentMode GetTangentMode(int index) => points[index].mode;
		public void SetTangentMode(int index, ShapeTangentMode mode) => Edit(index, (ref Point p) => p.mode = mode);
		public Vector3 GetLeftTangent(int index) => points[index].leftTangent;
		public void SetLeftTangent(int index, Vector3 tangent) => Edit(index, (ref Point p) => p.leftTangent = tangent);
		public Vector3 GetRightTangent(int index) => points[index].rightTangent;
		public void SetRightTangent(int index, Vector3 tangent) => Edit(index, (ref Point p) => p.rightTangent = tangent);

		delegate void Change(ref Point p);
		void Edit(int index, Change change)
		{
			var p = points[index];
			change(ref p);
			points[index] = p;
		}
	}

	public class SpriteShapeController : MonoBehaviour
	{
		readonly Spline m_Spline = new Spline();

		public Spline spline => m_Spline;

		/// <summary>Rebuilds the shape from the spline: nothing is built here.</summary>
		public void RefreshSpriteShape() { }
	}

	public class SpriteShapeRenderer : Renderer { }
}
