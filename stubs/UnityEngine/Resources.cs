// Stand-in for UnityEngine.Resources (text files and XML prefabs from <output>/Resources), TextAsset, WWW
// (local files only; there is no network) and AssetBundle.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		private static Dictionary<string, List<string>> _files;
		private static Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		private static Dictionary<string, Type> _types = new Dictionary<string, Type>();
		private static Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>();

		public static Object Load(string path) { return _load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return _load(path, typeof(T)) as T; }
		/// <summary>
		/// Unity's UnloadUnusedAssets returns an AsyncOperation and frees unreferenced assets. This
		/// one returns nothing, does nothing, and every loaded asset stays in _assets.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		/// <summary>The asset at the path (no extension, any case) of that type; the same object every time.</summary>
		private static Object _load(string pPath, Type pType)
		{
			if (_files == null)
			{
				_files = new Dictionary<string, List<string>>();
				string root = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(root))
					foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
					{
						string rel = Path.GetRelativePath(root, f).Replace('\\', '/');
						string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).ToLowerInvariant();
						if (!_files.ContainsKey(key)) _files[key] = new List<string>();
						_files[key].Add(f);
					}
			}
			List<string> files;
			if (!_files.TryGetValue(pPath.Replace('\\', '/').ToLowerInvariant(), out files)) return null;
			foreach (string f in files)
			{
				string ext = Path.GetExtension(f).ToLowerInvariant();
				// Only .prefab, .xml and .txt files are recognised. Unity also loads textures,
				// audio and other text assets such as .bytes or .json, which give null here.
				Type t = ext == ".prefab" ? typeof(GameObject) : ext == ".xml" || ext == ".txt" ? typeof(TextAsset) : null;
				if (t == null || !pType.IsAssignableFrom(t)) continue;
				Object asset;
				if (!_assets.TryGetValue(f, out asset))
				{
					string name = Path.GetFileNameWithoutExtension(f);
					if (t == typeof(TextAsset)) asset = new TextAsset { name = name, text = File.ReadAllText(f) };
					else
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(f);
						asset = _build(doc.DocumentElement, null);
						asset.name = name;
					}
					_assets[f] = asset;
				}
				return asset;
			}
			return null;
		}

		/// <summary>A GameObject element: attributes name, tag, layer, active, position, rotation (euler), scale;
		/// child GameObject elements are children, any other element a component set from its attributes.</summary>
		private static GameObject _build(XmlElement pNode, Transform pParent)
		{
			GameObject g = new GameObject(pNode.GetAttribute("name"), false);
			if (pNode.HasAttribute("tag")) g.tag = pNode.GetAttribute("tag");
			if (pNode.HasAttribute("layer")) g.layer = int.Parse(pNode.GetAttribute("layer"));
			if (pNode.HasAttribute("active")) g._activeSelf = bool.Parse(pNode.GetAttribute("active"));
			Transform t = g.transform;
			if (pNode.HasAttribute("position")) t._lp = (Vector3)_parse(typeof(Vector3), pNode.GetAttribute("position"));
			if (pNode.HasAttribute("rotation")) t._lr = Quaternion.Euler((Vector3)_parse(typeof(Vector3), pNode.GetAttribute("rotation")));
			if (pNode.HasAttribute("scale")) t._ls = (Vector3)_parse(typeof(Vector3), pNode.GetAttribute("scale"));
			if (pParent != null) { t._parent = pParent; pParent._children.Add(t); }
			foreach (XmlNode n in pNode.ChildNodes)
			{
				XmlElement e = n as XmlElement;
				if (e == null) continue;
				if (e.Name == "GameObject") { _build(e, t); continue; }
				Type type = _type(e.Name);
				Component c = type == typeof(Transform) ? t : g._attach((Component)Activator.CreateInstance(type, true));
				foreach (XmlAttribute a in e.Attributes) _set(c, a.Name, a.Value);
			}
			return g;
		}

		// a component type by simple name among all loaded assemblies (the stand-ins and the game)
		private static Type _type(string pName)
		{
			Type t;
			if (_types.TryGetValue(pName, out t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
				t = all.FirstOrDefault(x => x.Name == pName && typeof(Component).IsAssignableFrom(x));
				if (t != null) return _types[pName] = t;
			}
			throw new Exception("prefab names an unknown component " + pName);
		}

		private static void _set(object pTarget, string pMember, string pText)
		{
			FieldInfo f = pTarget.GetType().GetField(pMember, BindingFlags.Public | BindingFlags.Instance);
			if (f != null) { f.SetValue(pTarget, _parse(f.FieldType, pText)); return; }
			PropertyInfo p = pTarget.GetType().GetProperty(pMember, BindingFlags.Public | BindingFlags.Instance);
			if (p == null) throw new Exception(pTarget.GetType().Name + " has no member " + pMember);
			p.SetValue(pTarget, _parse(p.PropertyType, pText));
		}

		private static object _parse(Type pType, string pText)
		{
			if (pType == typeof(string)) return pText;
			if (pType.IsEnum) return Enum.Parse(pType, pText.Trim(), true);
			if (pType == typeof(bool)) return bool.Parse(pText.Trim());
			if (pType == typeof(AudioClip)) return _clip(pText.Trim());
			string[] parts = pText.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
			if (pType == typeof(List<AudioClip>)) return parts.Select(_clip).ToList();
			float[] v = pType == typeof(Vector3) || pType == typeof(Vector2) || pType == typeof(Color) ? parts.Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray() : null;
			if (pType == typeof(Vector3)) return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
			if (pType == typeof(Vector2)) return new Vector2(v[0], v[1]);
			if (pType == typeof(Color)) return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
			return Convert.ChangeType(pText.Trim(), pType, CultureInfo.InvariantCulture);
		}

		private static AudioClip _clip(string pName)
		{
			AudioClip c;
			if (!_clips.TryGetValue(pName, out c)) _clips[pName] = c = new AudioClip { name = pName };
			return c;
		}
	}

	/// <summary>Reads local files at once ("file://" addresses); any other address fails: there is no network.</summary>
	public class WWW : IDisposable
	{
		public string error { get; private set; }

		public WWW(string url)
		{
			if (!url.StartsWith("file://") || !File.Exists(url.Substring(7))) error = "Couldn't open " + url;
		}

		/// <summary>
		/// The version is ignored. Unity uses it to choose between a cached bundle and a fresh
		/// download.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public AssetBundle assetBundle { get { return error == null ? new AssetBundle() : null; } }

		public void Dispose() { }
	}

	/// <summary>No bundle format is read: a bundle holds nothing.</summary>
	public class AssetBundle : Object
	{
		public Object Load(string name, Type type) { return null; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
