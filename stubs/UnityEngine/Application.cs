// Stand-in for UnityEngine.Application (an Android device without network; scenes from the build list),
// RuntimePlatform, NetworkReachability, AsyncOperation and Time (fixed 1/60 s frames).
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXWebPlayer = 3, WindowsWebPlayer = 5, IPhonePlayer = 8, Android = 11, FlashPlayer = 15 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static string persistentDataPath { get { return PlayerLoop.persistentDataPath; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { PlayerLoop.Quit(); }

		/// <summary>The scene loads at the end of this frame.</summary>
		public static void LoadLevel(string name) { PlayerLoop._pendingLevel = Array.IndexOf(PlayerLoop._scenes, name); }

		/// <summary>Progress climbs 0.3 a frame up to 0.9; then, once allowSceneActivation holds, the scene loads.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			return PlayerLoop._async = new AsyncOperation { _level = Array.IndexOf(PlayerLoop._scenes, name) };
		}

		public static bool CanStreamedLevelBeLoaded(string name) { return Array.IndexOf(PlayerLoop._scenes, name) >= 0; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int _level;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public static class Time
	{
		internal const float _step = 1f / 60f;
		internal static double _time, _real;

		public static float timeScale { get; set; } = 1f;
		public static float deltaTime { get { return _step * timeScale; } }
		public static float realtimeSinceStartup { get { return (float)_real; } }

		internal static void _advance()
		{
			_time += deltaTime;
			_real += _step;
		}
	}
}
