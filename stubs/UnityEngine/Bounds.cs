// Stand-in for UnityEngine.Bounds (axis-aligned box) and UnityEngine.Ray.
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 pCenter, Vector3 pSize) { center = pCenter; extents = pSize * 0.5f; }

		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects(Bounds o)
		{
			Vector3 lo = min, hi = max, olo = o.min, ohi = o.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		public void Encapsulate(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
			hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
			center = (lo + hi) * 0.5f;
			extents = (hi - lo) * 0.5f;
		}

		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 pOrigin, Vector3 pDirection) { origin = pOrigin; direction = pDirection.normalized; }
	}
}
