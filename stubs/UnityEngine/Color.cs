// Stand-in for UnityEngine.Color (plain RGBA values).
namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;

		public Color(float pR, float pG, float pB, float pA) { r = pR; g = pG; b = pB; a = pA; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
	}
}
