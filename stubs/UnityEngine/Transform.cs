// Stand-in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale (TRS maths).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _lp, _ls = Vector3.one;
		internal Quaternion _lr = Quaternion.identity;

		public Vector3 localPosition { get { return _lp; } set { _lp = value; } }
		public Quaternion localRotation { get { return _lr; } set { _lr = value; } }
		public Vector3 localScale { get { return _ls; } set { _ls = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _lp : _parent._toWorld(_lp); }
			set { _lp = _parent == null ? value : _parent._toLocal(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _lr : _parent.rotation * _lr; }
			set { _lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Multiplies the scales along the chain and ignores rotation. Unity derives lossyScale
		/// from the world matrix, so under a rotated, non-uniformly scaled parent the two can
		/// differ.
		/// </summary>
		public Vector3 lossyScale { get { return _parent == null ? _ls : Vector3.Scale(_parent.lossyScale, _ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>Setting it keeps the world position, rotation and scale, as Unity 4 does.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				PlayerLoop._activeChange(gameObject, () =>
				{
					if (_parent != null) _parent._children.Remove(this);
					_parent = value;
					if (value != null) value._children.Add(this);
					position = p;
					rotation = r;
					Vector3 ps = value == null ? Vector3.one : value.lossyScale;
					_ls = new Vector3(_div(s.x, ps.x), _div(s.y, ps.y), _div(s.z, ps.z));
				});
			}
		}

		private static float _div(float a, float b) { return b == 0f ? 0f : a / b; }

		internal Vector3 _toWorld(Vector3 p)
		{
			Vector3 v = _lp + _lr * Vector3.Scale(_ls, p);
			return _parent == null ? v : _parent._toWorld(v);
		}

		internal Vector3 _toLocal(Vector3 p)
		{
			if (_parent != null) p = _parent._toLocal(p);
			p = Quaternion.Inverse(_lr) * (p - _lp);
			return new Vector3(_div(p.x, _ls.x), _div(p.y, _ls.y), _div(p.z, _ls.z));
		}

		/// <summary>A child by name, or a path of names "a/b"; inactive children count.</summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t._children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}

		public void Rotate(Vector3 eulerAngles) { _lr = _lr * Quaternion.Euler(eulerAngles); }

		public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }

		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
	}
}
