// Stand-in for UnityEngine.Screen, SystemInfo and Handheld (screen size set by the start; no device).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; } = 160f;
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
	}

	public static class Handheld
	{
		public static void ClearShaderCache() { }
	}
}
