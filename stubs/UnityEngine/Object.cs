// Stand-in for UnityEngine.Object: destroyed-equals-null, deferred Destroy, DontDestroyOnLoad, Instantiate (deep copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool _destroyed;
		private string _name = string.Empty;

		public virtual string name { get { return _name; } set { _name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a._destroyed, bn = (object)b == null || b._destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return (o == null || o is Object) && this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroyed at the end of the frame (a GameObject with its children).</summary>
		public static void Destroy(Object obj) { if ((object)obj != null) PlayerLoop._doomed.Add(obj); }

		/// <summary>
		/// Marks any GameObject here, a child one too; Unity keeps only root objects this way and
		/// warns for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component).gameObject;
			g._keep = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject g in PlayerLoop._objects)
			{
				if (g._destroyed || !g.activeInHierarchy) continue;
				if (g is T) found.Add(g as T);
				foreach (Component c in g._components) if (c is T) found.Add(c as T);
			}
			return found.ToArray();
		}

		/// <summary>Copies the GameObject (or a component's GameObject) with its children and components;
		/// serializable fields are copied and references into the copied tree point at the copies.</summary>
		public static Object Instantiate(Object original)
		{
			// Only a GameObject or a component can be copied here, and anything else throws; Unity
			// also copies other objects, such as assets.
			GameObject g = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = _cloneTree(g, null, map);
			copy.name = g.name + "(Clone)";
			copy.transform._lp = g.transform.position;
			copy.transform._lr = g.transform.rotation;
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				Component c = kv.Value as Component;
				if (c == null || c is Transform) continue;
				_copyFields(kv.Key, c, c.GetType(), map);
				if (c is Behaviour) ((Behaviour)c)._enabled = ((Behaviour)kv.Key)._enabled;
			}
			PlayerLoop._addTree(copy);
			return map[original];
		}

		private static GameObject _cloneTree(GameObject pFrom, Transform pParent, Dictionary<Object, Object> pMap)
		{
			GameObject g = new GameObject(pFrom.name, false);
			g.tag = pFrom.tag;
			g.layer = pFrom.layer;
			g._activeSelf = pFrom._activeSelf;
			Transform t = g.transform, f = pFrom.transform;
			t._lp = f._lp; t._lr = f._lr; t._ls = f._ls;
			if (pParent != null) { t._parent = pParent; pParent._children.Add(t); }
			pMap[pFrom] = g;
			pMap[f] = t;
			foreach (Component c in pFrom._components)
				if (!(c is Transform)) pMap[c] = g._attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in f._children) _cloneTree(child.gameObject, t, pMap);
			return g;
		}

		private static readonly MethodInfo _memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Private fields are copied too unless marked [NonSerialized]; Unity copies only public or
		/// [SerializeField] ones, so in Unity other private fields start from their initial values
		/// in the copy.
		/// </summary>
		private static void _copyFields(object pFrom, object pTo, Type pType, Dictionary<Object, Object> pMap)
		{
			for (Type t = pType; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && _serial(f.FieldType)) f.SetValue(pTo, _copy(f.GetValue(pFrom), pMap));
		}

		// what Unity serializes: values, strings, engine objects, arrays and lists of these, [Serializable] classes
		private static bool _serial(Type t)
		{
			// Any value type passes here; Unity skips custom structs that are not marked
			// [Serializable].
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return _serial(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return _serial(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.FullName.StartsWith("System.");
		}

		private static object _copy(object v, Dictionary<Object, Object> pMap)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object, r;
			if ((object)o != null) return pMap.TryGetValue(o, out r) ? r : o;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(_copy(a.GetValue(i), pMap), i);
				return a;
			}
			if (v is IList)
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(_copy(e, pMap));
				return l;
			}
			object c = _memberwise.Invoke(v, null);
			_copyFields(v, c, v.GetType(), pMap);
			return c;
		}
	}
}
