// Stand-in for UnityEngine.Animator, AnimatorStateInfo and Animation: plain state, no playback.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private string _state = "";
		private Dictionary<string, object> _params = new Dictionary<string, object>();

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(_state); }
		public void Play(string stateName) { _state = stateName; }
		public void SetBool(string name, bool value) { _params[name] = value; }
		public void SetFloat(string name, float value) { _params[name] = value; }
		public void SetTrigger(string name) { _params[name] = true; }
	}

	public struct AnimatorStateInfo
	{
		private string _name;

		internal AnimatorStateInfo(string pName) { _name = pName; }

		public bool IsName(string name) { return name == _name; }
	}

	public class Animation : Behaviour
	{
		private List<string> _queue = new List<string>();

		public bool Play(string animation) { _queue.Clear(); _queue.Add(animation); return true; }
		public void PlayQueued(string animation) { _queue.Add(animation); }
	}
}
