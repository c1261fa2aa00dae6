// Stand-in for UnityEngine.Renderer, MeshRenderer, Material, Shader, Texture, Texture2D, GUIStyle
// and TextAnchor: plain state, nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;

		// the box the object's scale spans around its position
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public int renderQueue = 2000;
		public Shader shader;
	}

	public class Shader : Object { }

	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class GUIStyle { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
