// Stand-in for UnityEngine.Animator, AnimatorStateInfo and Animation: no playback.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		/// <summary>
		/// An empty default state here; Unity reports the state being played.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public void Play(string stateName) { }
		public void SetBool(string name, bool value) { }
		public void SetFloat(string name, float value) { }
		public void SetTrigger(string name) { }
	}

	public struct AnimatorStateInfo { }

	public class Animation : Behaviour
	{
		public void Play(string animation) { }
		public void PlayQueued(string animation) { }
	}
}
