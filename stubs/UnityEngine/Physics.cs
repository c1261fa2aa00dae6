// Stand-in for Unity's physics on collider bounds: Collider, BoxCollider, Rigidbody, ForceMode, Collision,
// RaycastHit and Physics (raycasts, once-a-frame contacts and rigidbody motion).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal Rigidbody _body()
		{
			for (Transform t = transform; t != null; t = t._parent)
			{
				Rigidbody r = t.GetComponent<Rigidbody>();
				if (r != null) return r;
			}
			return null;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>The axis-aligned box around the transformed box.</summary>
		public override Bounds bounds
		{
			get
			{
				Bounds b = new Bounds(transform._toWorld(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform._toWorld(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
				return b;
			}
		}
	}

	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	/// <summary>Mass 1; no collision response: a non-kinematic body just flies with its velocity and gravity.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		internal Vector3 _spin;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity = velocity + _change(force, mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		/// <summary>
		/// Spin never slows and has no cap here; Unity applies angular drag and a maximum angular
		/// velocity.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if (!isKinematic) _spin = _spin + _change(torque, mode); }

		private static Vector3 _change(Vector3 v, ForceMode m)
		{
			return m == ForceMode.Force || m == ForceMode.Acceleration ? v * Time.deltaTime : v;
		}

		internal void _move(float dt)
		{
			if (useGravity) velocity = velocity + Physics._gravity * dt;
			Transform t = transform;
			if (velocity != Vector3.zero) t.position = t.position + velocity * dt;
			if (_spin != Vector3.zero) t.rotation = Quaternion.AngleAxis(_spin.magnitude * dt * Mathf.Rad2Deg, _spin) * t.rotation;
		}
	}

	public class Collision
	{
		internal Collision(Collider pOther) { collider = pOther; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	public static class Physics
	{
		internal static readonly Vector3 _gravity = new Vector3(0f, -9.81f, 0f);
		private const int _defaultLayers = ~(1 << 2);
		private static HashSet<Tuple<Collider, Collider>> _touching = new HashSet<Tuple<Collider, Collider>>();

		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity, _defaultLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] all = _cast(origin, direction, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}

		/// <summary>
		/// Hits are sorted nearest first here; Unity's RaycastAll gives its hits in no set order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) { return _cast(ray.origin, ray.direction, Mathf.Infinity, _defaultLayers); }

		private static List<Collider> _colliders()
		{
			List<Collider> l = new List<Collider>();
			foreach (GameObject g in PlayerLoop._objects)
				if (!g._destroyed && g.activeInHierarchy)
					foreach (Component c in g._components) if (c is Collider && ((Collider)c).enabled) l.Add((Collider)c);
			return l;
		}

		/// <summary>Hits nearest first; a ray that starts inside a box does not hit it (as in Unity).</summary>
		private static RaycastHit[] _cast(Vector3 pOrigin, Vector3 pDir, float pMax, int pMask)
		{
			Vector3 d = pDir.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in _colliders())
			{
				if ((pMask & (1 << c.gameObject.layer)) == 0) continue;
				// The test is against the collider's axis-aligned bounds, so a rotated box is hit
				// wherever its bounding box is; Unity tests the collider's true shape.
				Bounds b = c.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				float[] o = { pOrigin.x, pOrigin.y, pOrigin.z }, v = { d.x, d.y, d.z }, lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Math.Abs(v[i]) < 1e-9f)
					{
						if (o[i] < lo[i] || o[i] > hi[i]) far = float.NegativeInfinity;
						continue;
					}
					float t1 = (lo[i] - o[i]) / v[i], t2 = (hi[i] - o[i]) / v[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near >= 0f && near <= pMax) hits.Add(new RaycastHit { collider = c, distance = near, point = pOrigin + d * near });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>Moves the rigidbodies, then sends OnTrigger/OnCollision Enter (new pair) or Stay to the scripts on
		/// both objects of every pair of overlapping colliders where one side has a Rigidbody (on itself or a parent).</summary>
		internal static void _step()
		{
			float dt = Time.deltaTime;
			foreach (GameObject g in PlayerLoop._objects.ToArray())
				if (!g._destroyed && g.activeInHierarchy)
					foreach (Rigidbody r in g.GetComponents<Rigidbody>()) if (!r.isKinematic) r._move(dt);

			List<Collider> cols = _colliders();
			Bounds[] bounds = cols.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = cols.Select(c => c._body()).ToArray();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j] || !bounds[i].Intersects(bounds[j])) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(cols[i], cols[j]);
					now.Add(pair);
					string phase = _touching.Contains(pair) ? "Stay" : "Enter";
					// Collision messages come here whenever one side has any Rigidbody, a
					// kinematic one too; in Unity a pair without a non-kinematic body gets only
					// trigger messages.
					if (cols[i].isTrigger || cols[j].isTrigger)
					{
						_send(cols[i], "OnTrigger" + phase, cols[j]);
						_send(cols[j], "OnTrigger" + phase, cols[i]);
					}
					else
					{
						_send(cols[i], "OnCollision" + phase, new Collision(cols[j]));
						_send(cols[j], "OnCollision" + phase, new Collision(cols[i]));
					}
				}
			// Pairs that stop overlapping are dropped without a message; Unity sends OnTriggerExit
			// or OnCollisionExit.
			_touching = now;
		}

		// as in Unity, disabled scripts get contact messages too
		private static void _send(Collider pTo, string pMessage, object pArg)
		{
			if (pTo._destroyed) return;
			foreach (MonoBehaviour b in pTo.gameObject.GetComponents<MonoBehaviour>())
				if (b._awoken && !b._destroyed) PlayerLoop._call(b, pMessage, pArg);
		}
	}
}
