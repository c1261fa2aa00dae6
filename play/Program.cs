// The start: does the Unity player's part (screen, scene list, boot scene, frames) and turns typed
// commands on standard input into input for the stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace Play
{
	public static class Program
	{
		public static void Main(string[] pArgs)
		{
			string data = Path.Combine(Environment.CurrentDirectory, "save");
			// Takes the value after each --data, the last one winning; a --data given last with
			// nothing after it is ignored, because the loop stops at i + 1 < Length.
			for (int i = 0; i + 1 < pArgs.Length; i++) if (pArgs[i] == "--data") data = pArgs[i + 1];
			Directory.CreateDirectory(data);
			PlayerLoop.persistentDataPath = data;
			// A fixed seed makes UnityEngine.Random give the same sequence on every run that is
			// fed the same commands.
			UnityEngine.Random.InitState(0);
			Screen.width = 1024;
			Screen.height = 768;
			Screen.dpi = 132;
			PlayerLoop.SetBuildList(_scenes());
			_boot();
			// One frame runs before any command is read, so the objects made in _boot have had a
			// frame before the first command.
			PlayerLoop.RunFrame();
			string line;
			// The loop ends at end of input, when the game quits itself, or on quit, which leaves
			// the loop before _command sees it.
			while (!PlayerLoop.hasQuit && (line = Console.ReadLine()) != null)
			{
				// A null separator array splits on whitespace, and dropping empty entries means
				// runs of spaces give no empty words; a blank line gives none and is skipped.
				string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (p.Length == 0) continue;
				if (p[0] == "quit") break;
				// Only parse and argument errors are reported and the loop goes on: frames with no
				// count gives IndexOutOfRangeException, frames x gives FormatException, and an
				// unknown key name gives ArgumentException from Enum.Parse; any other exception
				// ends Main.
				try { _command(p); }
				catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
				{
					Console.WriteLine("bad command \"" + line + "\": " + e.Message);
				}
			}
			// Quit is called only when the game has not quit itself, so it is never called twice.
			if (!PlayerLoop.hasQuit) PlayerLoop.Quit();
			Console.Out.Flush();
		}

		/// <summary>Boot scene, "load", "garage", then every track scene named in world_list.</summary>
		static string[] _scenes()
		{
			List<string> scenes = new List<string> { "boot", "load", "garage" };
			XmlDocument doc = new XmlDocument();
			// The list is read from beside the program, not from the working directory; a missing
			// file throws out of Main before any frame runs.
			doc.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Levels", "world_list.xml"));
			foreach (XmlElement track in doc.GetElementsByTagName("track"))
			{
				string s = track.GetAttribute("s");
				// Tracks with a missing or empty s attribute, and names already listed, are
				// skipped, so each scene appears once in the order first met.
				if (s != string.Empty && !scenes.Contains(s)) scenes.Add(s);
			}
			return scenes.ToArray();
		}

		/// <summary>The objects Main finds by tag (and FloatingBabyHead by the name "Main Camera") with what they look up.</summary>
		static void _boot()
		{
			GameObject mainCamera = new GameObject("Main Camera");
			mainCamera.tag = "MainCamera";
			mainCamera.transform.position = new Vector3(0, 1, -10);
			Camera camera = mainCamera.AddComponent<Camera>();
			camera.fieldOfView = 60;
			// Every layer but 8, which holds the UI and is drawn only by the UI camera.
			camera.cullingMask = ~(1 << 8);
			mainCamera.AddComponent<CarCamera>();
			mainCamera.AddComponent<GarageCamera>();
			GameObject air = new GameObject("AirParticles");
			air.transform.parent = mainCamera.transform;
			air.AddComponent<ParticleSystem>();

			GameObject uiContent = new GameObject("UIContent");
			uiContent.tag = "UIContent";
			uiContent.layer = 8;
			GameObject uiCameraObject = new GameObject("UICamera");
			uiCameraObject.layer = 8;
			uiCameraObject.transform.parent = uiContent.transform;
			uiCameraObject.transform.localPosition = new Vector3(0, 0, -10);
			Camera uiCamera = uiCameraObject.AddComponent<Camera>();
			uiCamera.orthographic = true;
			// ConstantsApp.setDefaultView reads the view as half-sizes; the screens lay rows from
			// -VIEW_H + 1.5 up to -VIEW_H + 13.8, so the half-height is 7.68 (50 px a unit at 768 px).
			uiCamera.orthographicSize = 7.68f;
			uiCamera.cullingMask = 1 << 8;
			// Clearing only depth draws the UI over the main camera's picture instead of wiping
			// it.
			uiCamera.clearFlags = CameraClearFlags.Depth;

			GameObject rootContent = new GameObject("RootContent");
			rootContent.tag = "RootContent";
			GameObject mainObject = new GameObject("Main");
			mainObject.transform.parent = rootContent.transform;
			global::Main main = mainObject.AddComponent<global::Main>();
			main.timeKeeper = mainObject.AddComponent<TimeKeeper>();
			main.androidDownloadObb = mainObject.AddComponent<AndroidDownloadObb>();
			main.loader = mainObject.AddComponent<WMLoader>();
			main.uiCamera = uiCamera;
			main.preloadAssets = new GameObject[0];
		}

		static void _command(string[] p)
		{
			switch (p[0])
			{
				case "frames": _frames(int.Parse(p[1])); break;
				// The key is held for one frame, then released and left for 30 frames, 32 frames
				// in all.
				case "key": _key(p[1], true); _frames(1); _key(p[1], false); _frames(30); break;
				case "hold": _key(p[1], true); _frames(1); break;
				case "release": _key(p[1], false); _frames(1); break;
				case "tap":
					Input.SetMousePosition(float.Parse(p[1]), float.Parse(p[2]));
					Input.SetMouseButton(0, true);
					_frames(1);
					Input.SetMouseButton(0, false);
					// One frame pressed and 31 after release make 32 frames, the same as key.
					_frames(31);
					break;
				case "drag":
					float x1 = float.Parse(p[1]), y1 = float.Parse(p[2]), x2 = float.Parse(p[3]), y2 = float.Parse(p[4]);
					Input.SetMousePosition(x1, y1);
					Input.SetMouseButton(0, true);
					_frames(1);
					for (int i = 1; i <= 10; i++)
					{
						// Ten equal steps end exactly on the target: drag 0 0 100 50 moves through
						// 10,5 and 20,10 on to 100,50, which with the press and the 31 frames
						// after release is 42 frames in all.
						Input.SetMousePosition(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
						_frames(1);
					}
					Input.SetMouseButton(0, false);
					_frames(31);
					break;
				case "focus": PlayerLoop.SendToAll("OnApplicationFocus", _onOff(p[1])); _frames(1); break;
				case "pause": PlayerLoop.SendToAll("OnApplicationPause", _onOff(p[1])); _frames(1); break;
				case "show": _show(); break;
				default: Console.WriteLine("unknown command \"" + p[0] + "\" (frames, key, hold, release, tap, drag, focus, pause, show, quit)"); break;
			}
		}

		static bool _onOff(string pWord)
		{
			if (pWord != "on" && pWord != "off") throw new FormatException("expected on or off");
			return pWord == "on";
		}

		static void _key(string pName, bool pHeld)
		{
			// Names match in any case, so space and Space both give KeyCode.Space.
			Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), pName, true), pHeld);
		}

		static void _frames(int pCount)
		{
			for (int i = 0; i < pCount && !PlayerLoop.hasQuit; i++) PlayerLoop.RunFrame();
		}

		/// <summary>Per enabled camera: the sprites and text meshes on its layers that fall on the screen; a perspective camera also gives its world position.</summary>
		static void _show()
		{
			foreach (Camera camera in UnityEngine.Object.FindObjectsOfType<Camera>())
			{
				if (!camera.enabled || !camera.gameObject.activeInHierarchy) continue;
				Vector3 at = camera.transform.position;
				Console.WriteLine("camera " + camera.name + (camera.orthographic ? " (orthographic)" : FormattableString.Invariant($" (perspective) at {at.x:0.00},{at.y:0.00},{at.z:0.00}")));
				List<Tuple<int, int, string>> seen = new List<Tuple<int, int, string>>();
				foreach (tk2dBaseSprite sprite in UnityEngine.Object.FindObjectsOfType<tk2dBaseSprite>())
					_see(camera, sprite, "sprite " + sprite.spriteName, seen);
				foreach (tk2dTextMesh text in UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>())
					_see(camera, text, "text \"" + text.text.Replace("\n", "\\n") + "\"", seen);
				// Highest on screen comes first, since screen y grows upward, then left to right.
				seen.Sort((a, b) => a.Item2 != b.Item2 ? b.Item2.CompareTo(a.Item2) : a.Item1.CompareTo(b.Item1));
				foreach (Tuple<int, int, string> s in seen) Console.WriteLine("  " + s.Item3 + " at " + s.Item1 + "," + s.Item2);
			}
			Console.Out.Flush();
		}

		static void _see(Camera pCamera, Component pThing, string pWhat, List<Tuple<int, int, string>> pSeen)
		{
			if (!pThing.gameObject.activeInHierarchy || (pCamera.cullingMask & (1 << pThing.gameObject.layer)) == 0) return;
			Vector3 p = pCamera.WorldToScreenPoint(pThing.transform.position);
			// A z at or below 0 lies behind the camera; points exactly on the screen edges still
			// count.
			if (p.z <= 0 || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) return;
			pSeen.Add(Tuple.Create((int)Math.Round(p.x), (int)Math.Round(p.y), pWhat));
		}
	}
}
