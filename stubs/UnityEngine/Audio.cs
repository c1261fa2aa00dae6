// Stand-in for UnityEngine.AudioSource and AudioClip: no sound; isPlaying runs for the clip's length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1f;
		public bool playOnAwake = true;
		public float volume = 1f;
		private float _end = -1f;

		public bool isPlaying { get { return _end >= 0f && (loop || Time.realtimeSinceStartup < _end); } }

		public void Play() { if (clip != null) _end = Time.realtimeSinceStartup + clip.length; }
		public void Stop() { _end = -1f; }
	}
}
