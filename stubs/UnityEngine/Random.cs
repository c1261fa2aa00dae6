// Stand-in for UnityEngine.Random (seedable; Range(int,int) excludes max, Range(float,float) includes it).
namespace UnityEngine
{
	public sealed class Random
	{
		private static System.Random _rng = new System.Random();

		public static void InitState(int seed) { _rng = new System.Random(seed); }

		public static int Range(int min, int max) { return min < max ? _rng.Next(min, max) : min; }

		public static float Range(float min, float max) { return min + (max - min) * (float)(_rng.Next(0x1000001) / (double)0x1000000); }
	}
}
