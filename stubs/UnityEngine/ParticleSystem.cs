// Stand-in for UnityEngine.ParticleSystem: plain state, no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float startLifetime = 5f;

		public void Play() { }
		public void Stop() { }
		public void Clear() { }
		public void Emit(int count) { }
	}
}
