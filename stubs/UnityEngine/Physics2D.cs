// Stand-in for UnityEngine 2D physics: Collider2D, BoxCollider2D and Physics2D point queries.
// Only box colliders exist; a box is axis-aligned in world space (rotation ignored).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		internal virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
		public Vector2 offset { get; set; }

		// Centre = position + offset scaled by the lossy scale; half extents = size * |lossy scale| / 2.
		// A box of zero width or height contains no point.
		internal override bool OverlapPoint(Vector2 point)
		{
			Vector3 p = transform.position;
			Vector3 s = transform.lossyScale;
			float cx = p.x + offset.x * s.x, cy = p.y + offset.y * s.y;
			float hx = size.x * Math.Abs(s.x) / 2f, hy = size.y * Math.Abs(s.y) / 2f;
			return hx > 0 && hy > 0 && Math.Abs(point.x - cx) <= hx && Math.Abs(point.y - cy) <= hy;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			return OverlapPointAll(point).FirstOrDefault();
		}

		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			return OverlapPointAll(point, -1, float.NegativeInfinity, float.PositiveInfinity);
		}

		// Enabled colliders on active objects in layerMask whose z lies in [minDepth, maxDepth] and that
		// contain point, by ascending z (creation order among equals).
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask, float minDepth, float maxDepth)
		{
			List<Collider2D> hits = new List<Collider2D>();
			foreach (GameObject go in Engine.Objects)
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
					continue;
				float z = go.transform.position.z;
				if (z < minDepth || z > maxDepth)
					continue;
				foreach (Collider2D c in go.GetComponents<Collider2D>())
					if (c.enabled && c.OverlapPoint(point))
						hits.Add(c);
			}
			return hits.OrderBy(c => c.transform.position.z).ToArray();
		}
	}
}
