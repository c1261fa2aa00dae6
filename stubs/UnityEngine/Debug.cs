// Stand-in for UnityEngine.Debug: log lines go to the console; drawing is a no-op.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}
}
