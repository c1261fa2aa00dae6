// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and the coroutine types (YieldInstruction,
// WaitForSeconds, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public Rigidbody rigidbody { get { return _gameObject.GetComponent<Rigidbody>(); } }
		public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return _gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		/// <summary>On an awake script of an active object, switching sends OnEnable/OnDisable.</summary>
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled) return;
				_enabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null && b._awoken && !b._destroyed && gameObject.activeInHierarchy) PlayerLoop._call(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop._start(this, routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			return PlayerLoop._start(this, (IEnumerator)PlayerLoop._method(GetType(), methodName, 0).Invoke(this, null), methodName);
		}

		/// <summary>Stops the coroutines this script started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in PlayerLoop._routines) if (c._owner == this && c._name == methodName) c._done = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal string _name;
		internal Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;
		internal double _until;
		internal bool _done;
		internal int _frame;
	}
}
