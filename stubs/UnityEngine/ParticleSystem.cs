// Stand-in for UnityEngine.ParticleSystem: plain state, no particles.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public float startLifetime = 5f;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
		public void Emit(int count) { }
	}
}
