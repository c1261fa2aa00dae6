// Stand-in for UnityEngine.GameObject: components, tag, layer, active state and the scene-wide finds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _activeSelf = true, _keep, _inScene;
		private Transform _transform;

		/// <summary>
		/// Any string is stored here; Unity throws when a tag that is not defined in the Tag
		/// Manager is set.
		/// </summary>
		public string tag { get; set; }
		public int layer { get; set; }
		public Transform transform { get { return _transform; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public GameObject(string name) : this(name, true) { }

		/// <summary>pScene false makes an object outside the scene (a loaded asset or a copy in the making).</summary>
		internal GameObject(string pName, bool pScene)
		{
			name = pName;
			tag = "Untagged";
			_transform = _attach(new Transform());
			if (pScene) PlayerLoop._addTree(this);
		}

		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy { get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (value != _activeSelf) PlayerLoop._activeChange(this, () => _activeSelf = value);
		}

		internal T _attach<T>(T c) where T : Component
		{
			c._gameObject = this;
			_components.Add(c);
			if (_inScene && c is MonoBehaviour) PlayerLoop._behaviours.Add(c as MonoBehaviour);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = _attach((Component)Activator.CreateInstance(componentType, true));
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && _inScene && activeInHierarchy) PlayerLoop._wake(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in _components) if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in _components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in _components) if (c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> l = new List<T>();
			foreach (Component c in _components) if (c is T) l.Add((T)(object)c);
			return l.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] a = GetComponentsInChildren<T>();
			return a.Length > 0 ? a[0] : default(T);
		}

		/// <summary>Depth first, this object first; inactive objects are skipped, as in Unity.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> l = new List<T>();
			_collect(l);
			return l.ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in GetComponentsInChildren<Component>()) if (type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}

		private void _collect<T>(List<T> pList)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in _components) if (c is T) pList.Add((T)(object)c);
			foreach (Transform t in _transform._children) t.gameObject._collect(pList);
		}

		private static List<GameObject> _live()
		{
			return PlayerLoop._objects.FindAll(g => !g._destroyed && g.activeInHierarchy);
		}

		public static GameObject Find(string name) { return _live().Find(g => g.name == name); }
		/// <summary>
		/// Both tag finds give null or an empty array for an undefined tag here; Unity throws for a
		/// tag not defined in the Tag Manager.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return _live().Find(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return _live().FindAll(g => g.tag == tag).ToArray(); }
	}
}
