// Stand-in for HOTween (outside code): PlugVector3Path, moves a Vector3 member along a path of points.
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	/// <summary>
	/// The value goes through the given points in order, from the first to the last, at a
	/// speed that is even over the path's length: straight lines for PathType.Linear, a
	/// Catmull-Rom curve through the points for PathType.Curved.
	/// </summary>
	public class PlugVector3Path
	{
		readonly Vector3[] points;
		readonly PathType pathType;
		float[] lengths;

		public PlugVector3Path(Vector3[] p_path, PathType p_type)
		{
			points = p_path != null ? (Vector3[])p_path.Clone() : new Vector3[0];
			pathType = p_type;
		}

		public PlugVector3Path(Vector3[] p_path) : this(p_path, PathType.Curved) { }

		public PathType type
		{
			get { return pathType; }
		}

		/// <summary>The point at t, 0 (first point) to 1 (last point).</summary>
		public Vector3 Evaluate(float t)
		{
			if (points.Length == 0)
			{
				return Vector3.zero;
			}
			if (points.Length == 1 || t <= 0f)
			{
				return points[0];
			}
			if (t >= 1f)
			{
				return points[points.Length - 1];
			}
			if (lengths == null)
			{
				lengths = new float[points.Length - 1];
				for (int i = 0; i < lengths.Length; i++)
				{
					lengths[i] = (points[i + 1] - points[i]).magnitude;
				}
			}
			float total = 0f;
			foreach (float l in lengths)
			{
				total += l;
			}
			int seg = 0;
			float local = t * (lengths.Length);
			if (total > 0f)
			{
				float at = t * total;
				while (seg < lengths.Length - 1 && at > lengths[seg])
				{
					at -= lengths[seg];
					seg++;
				}
				local = lengths[seg] > 0f ? at / lengths[seg] : 0f;
			}
			else
			{
				seg = Mathf.Min((int)local, lengths.Length - 1);
				local -= seg;
			}
			Vector3 p1 = points[seg];
			Vector3 p2 = points[seg + 1];
			if (pathType == PathType.Linear)
			{
				return p1 + (p2 - p1) * local;
			}
			Vector3 p0 = seg > 0 ? points[seg - 1] : p1 - (p2 - p1);
			Vector3 p3 = seg + 2 < points.Length ? points[seg + 2] : p2 + (p2 - p1);
			float u = local, u2 = u * u, u3 = u2 * u;
			return (p1 * 2f
				+ (p2 - p0) * u
				+ (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2
				+ (p1 * 3f - p0 - p2 * 3f + p3) * u3) * 0.5f;
		}
	}
}
