/*
 * Wraps the first Animator found under the root and forwards parameter sets to it. stateInfo is
 * layer 0's state, captured once in the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimatedElement3D : Element
{
	private Animator _animator;
	private AnimatorStateInfo _stateInfo;
	public AnimatedElement3D(Dictionary<string, object> pDict) : base(pDict)
	{		
		_animator = _root.GetComponentInChildren<Animator>();
		
		// Without an Animator the constructor returns early, and the set methods then have no
		// animator to call.
		if(_animator == null)
		{
			Debug.Log("[AnimatedElement3D](new) No animator in asset \""+_root.name+"\"");
			return;
		}

		_stateInfo = _animator.GetCurrentAnimatorStateInfo(0);		
	}
	
	public override void dispose()
	{
		_animator = null;		
		base.dispose();
	}
	
	public AnimatorStateInfo stateInfo
	{
		get{ return _stateInfo; }
	}
	
	public void setBool(string pKey, bool pVal)
	{
		_animator.SetBool(pKey, pVal);
	}
	
	public void setFloat(string pKey, float pVal)
	{
		_animator.SetFloat(pKey, pVal);
	}
	
	public void setTrigger(string pKey)
	{
		_animator.SetTrigger(pKey);
	}
}
