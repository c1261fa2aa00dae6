// Stand-in for UnityEngine.PlayerPrefs: kept in PlayerPrefs.xml in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _prefs;

		/// <summary>
		/// Unity keeps PlayerPrefs in the registry or a plist, depending on the platform, not in a
		/// file under persistentDataPath; this stub writes PlayerPrefs.xml there.
		/// </summary>
		private static string _path { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.xml"); } }

		private static Dictionary<string, object> _data
		{
			get
			{
				if (_prefs == null)
				{
					_prefs = new Dictionary<string, object>();
					if (File.Exists(_path))
						foreach (XElement e in XElement.Load(_path).Elements())
							_prefs[(string)e.Attribute("key")] = e.Name == "int" ? (object)(int)e : e.Value;
				}
				return _prefs;
			}
		}

		public static void SetString(string key, string value) { _data[key] = value; }
		public static string GetString(string key) { object v; return _data.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { _data[key] = value; }
		public static bool HasKey(string key) { return _data.ContainsKey(key); }
		public static void DeleteAll() { _data.Clear(); }

		public static void Save()
		{
			XElement root = new XElement("prefs");
			foreach (KeyValuePair<string, object> kv in _data)
				root.Add(new XElement(kv.Value is int ? "int" : "string", new XAttribute("key", kv.Key), kv.Value));
			Directory.CreateDirectory(Path.GetDirectoryName(_path));
			root.Save(_path);
		}
	}
}
