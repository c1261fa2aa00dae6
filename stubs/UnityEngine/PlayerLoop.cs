// Stand-in for the Unity player's frame loop: the scene's objects, script messages by reflection, coroutines,
// deferred Destroy and scene loads. The start (play/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		internal static List<GameObject> _objects = new List<GameObject>();
		internal static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> _routines = new List<Coroutine>();
		internal static List<Object> _doomed = new List<Object>();
		internal static string[] _scenes = new string[0];
		internal static int? _pendingLevel;
		internal static AsyncOperation _async;
		private static int _frame;
		private static string _dataPath;
		private static Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		/// <summary>Index 0 is the boot scene.</summary>
		public static void SetBuildList(params string[] sceneNames) { _scenes = sceneNames; }

		/// <summary>Application.persistentDataPath; the folder is made when read.</summary>
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(_dataPath ?? (_dataPath = Path.Combine(AppContext.BaseDirectory, "persistent"))); return _dataPath; }
			set { _dataPath = value; }
		}

		public static bool hasQuit { get; private set; }

		/// <summary>One frame of 1/60 s: Start, Update, coroutines, LateUpdate, physics, Destroy, time, scene load.</summary>
		public static void RunFrame()
		{
			_frame++;
			Input.BeginFrame();
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour b in _behaviours.ToArray())
					if (!b._started && b._awoken && _live(b)) { b._started = again = true; _call(b, "Start"); }
			}
			foreach (MonoBehaviour b in _behaviours.ToArray()) if (b._started && _live(b)) _call(b, "Update");
			foreach (Coroutine c in _routines.ToArray())
			{
				if (c._owner._destroyed) c._done = true;
				if (!c._done && c._frame != _frame && _ready(c)) _step(c);
			}
			_routines.RemoveAll(c => c._done);
			foreach (MonoBehaviour b in _behaviours.ToArray()) if (b._started && _live(b)) _call(b, "LateUpdate");
			Physics._step();
			for (int i = 0; i < _doomed.Count; i++) _destroy(_doomed[i]);
			_doomed.Clear();
			Input.EndFrame();
			Time._advance();
			if (_async != null)
			{
				if (_async.progress < 0.9f) _async.progress = Math.Min(_async.progress + 0.3f, 0.9f);
				else if (_async.allowSceneActivation)
				{
					_async.progress = 1f;
					_async.isDone = true;
					_pendingLevel = _async._level;
					_async = null;
				}
			}
			if (_pendingLevel != null) _load();
		}

		/// <summary>Sends a message (e.g. "OnApplicationFocus", false) to every awake script on an active object.</summary>
		public static void SendToAll(string message, params object[] args)
		{
			foreach (MonoBehaviour b in _behaviours.ToArray())
				if (b._awoken && !b._destroyed && b.gameObject.activeInHierarchy) _call(b, message, args);
		}

		/// <summary>Sends OnApplicationQuit and saves the PlayerPrefs.</summary>
		public static void Quit()
		{
			if (hasQuit) return;
			hasQuit = true;
			SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		private static bool _live(MonoBehaviour b) { return !b._destroyed && b._enabled && b.gameObject.activeInHierarchy; }

		// destroys every root object not kept by DontDestroyOnLoad, then sends OnLevelWasLoaded(index)
		private static void _load()
		{
			int level = _pendingLevel.Value;
			_pendingLevel = null;
			if (level < 0) { Console.WriteLine("Level couldn't be loaded: it is not in the build list"); return; }
			foreach (GameObject g in _objects.ToArray())
				if (!g._destroyed && g.transform._parent == null && !g._keep) _destroy(g);
			SendToAll("OnLevelWasLoaded", level);
		}

		internal static void _addTree(GameObject g)
		{
			g._inScene = true;
			_objects.Add(g);
			foreach (Component c in g._components) if (c is MonoBehaviour) _behaviours.Add((MonoBehaviour)c);
			foreach (Transform t in g.transform._children) _addTree(t.gameObject);
			if (g.transform._parent == null && g.activeInHierarchy) _activated(g, true);
		}

		/// <summary>Runs pChange (an activation or a new parent) and tells the objects whose activeInHierarchy changed.</summary>
		internal static void _activeChange(GameObject g, Action pChange)
		{
			List<GameObject> tree = new List<GameObject>();
			_tree(g, tree);
			bool[] was = tree.ConvertAll(x => x.activeInHierarchy).ToArray();
			pChange();
			for (int i = 0; i < tree.Count; i++)
				if (tree[i]._inScene && !tree[i]._destroyed && tree[i].activeInHierarchy != was[i]) _activated(tree[i], !was[i], false);
		}

		private static void _tree(GameObject g, List<GameObject> pList)
		{
			pList.Add(g);
			foreach (Transform t in g.transform._children) _tree(t.gameObject, pList);
		}

		// Awake (first time) and OnEnable, or OnDisable and stopping its coroutines; pDeep walks the active children
		private static void _activated(GameObject g, bool pOn, bool pDeep = true)
		{
			foreach (Component c in g._components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b._destroyed) continue;
				if (pOn && !b._awoken) _wake(b);
				else if (pOn && b._enabled) _call(b, "OnEnable");
				else if (!pOn)
				{
					if (b._enabled && b._awoken) _call(b, "OnDisable");
					foreach (Coroutine r in _routines) if (r._owner == b) r._done = true;
				}
			}
			if (pDeep) foreach (Transform t in g.transform._children.ToArray()) if (t.gameObject.activeInHierarchy) _activated(t.gameObject, pOn);
		}

		internal static void _wake(MonoBehaviour b)
		{
			b._awoken = true;
			_call(b, "Awake");
			if (b._enabled && !b._destroyed) _call(b, "OnEnable");
		}

		private static void _destroy(Object o)
		{
			if (o._destroyed) return;
			GameObject g = o as GameObject;
			Component c = o as Component;
			if (g != null)
			{
				if (g.transform._parent != null) g.transform._parent._children.Remove(g.transform);
				_kill(g, g.activeInHierarchy);
			}
			else if (c != null && !(c is Transform))
			{
				_killPart(c, c.gameObject.activeInHierarchy);
				c.gameObject._components.Remove(c);
			}
			else if (c == null) o._destroyed = true;
		}

		private static void _kill(GameObject g, bool pActive)
		{
			foreach (Transform t in g.transform._children.ToArray()) _kill(t.gameObject, pActive && t.gameObject._activeSelf);
			foreach (Component c in g._components.ToArray()) _killPart(c, pActive);
			g._destroyed = true;
			_objects.Remove(g);
		}

		private static void _killPart(Component c, bool pActive)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b._awoken && pActive && b._enabled) _call(b, "OnDisable");
				if (b._awoken) _call(b, "OnDestroy");
				_behaviours.Remove(b);
				foreach (Coroutine r in _routines) if (r._owner == b) r._done = true;
			}
			c._destroyed = true;
		}

		/// <summary>A method of that name and parameter count, private ones and those of base scripts included.</summary>
		internal static MethodInfo _method(Type t, string pName, int pArgs)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == pName && m.GetParameters().Length == pArgs) return m;
			return null;
		}

		/// <summary>Calls the message if the script has it (with the arguments or none); an exception is printed, as Unity
		/// logs it, and the frame goes on. A message that returns IEnumerator runs as a coroutine.</summary>
		internal static void _call(MonoBehaviour b, string pMessage, params object[] args)
		{
			string key = b.GetType().FullName + ":" + pMessage;
			MethodInfo m;
			if (!_methods.TryGetValue(key, out m))
				_methods[key] = m = _method(b.GetType(), pMessage, args.Length) ?? (args.Length > 0 ? _method(b.GetType(), pMessage, 0) : null);
			if (m == null) return;
			try
			{
				IEnumerator r = m.Invoke(b, m.GetParameters().Length == 0 ? null : args) as IEnumerator;
				if (r != null) _start(b, r, null);
			}
			catch (Exception e) { _log(e is TargetInvocationException ? e.InnerException : e); }
		}

		private static void _log(Exception e) { Console.Error.WriteLine("Exception: " + e); }

		internal static Coroutine _start(MonoBehaviour b, IEnumerator e, string pName)
		{
			Coroutine c = new Coroutine { _owner = b, _name = pName };
			c._stack.Push(e);
			_routines.Add(c);
			_step(c);
			return c;
		}

		private static bool _ready(Coroutine c)
		{
			if (c._wait is WaitForSeconds) return Time._time >= c._until - 1e-6;
			if (c._wait is AsyncOperation) return ((AsyncOperation)c._wait).isDone;
			if (c._wait is Coroutine) return ((Coroutine)c._wait)._done;
			return true;
		}

		// runs the coroutine to its next yield; a yielded IEnumerator runs nested at once
		private static void _step(Coroutine c)
		{
			c._frame = _frame;
			while (!c._done)
			{
				IEnumerator e = c._stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { _log(x); c._done = true; return; }
				if (!more)
				{
					c._stack.Pop();
					if (c._stack.Count > 0) continue;
					c._done = true;
					foreach (Coroutine w in _routines.ToArray()) if (w._wait == c && !w._done) _step(w);
					return;
				}
				if (e.Current is IEnumerator) { c._stack.Push((IEnumerator)e.Current); continue; }
				c._wait = e.Current;
				if (c._wait is WaitForSeconds) c._until = Time._time + ((WaitForSeconds)c._wait)._seconds;
				return;
			}
		}
	}
}
