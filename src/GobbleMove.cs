/*
 * On each script event, plays the "move" trigger and tweens a WMPoint toward moveTarget over 2
 * seconds with easeIn, ending 8.5 units below the target's y. Update copies that point into the
 * transform.
 */
using UnityEngine;

public class GobbleMove : Script{
	private Animator _animator;
	
	private WMPoint _pos;
	private Transform _transform;
	
	public Transform moveTarget;
	
	public GobbleMove(){
	}
	
	private void Update(){
		if(_pos != null)
			_transform.position = _pos.vector3;
	}
	
	override protected void _init(){
		_transform = transform;
		
		if(moveTarget != null)
			_transform.LookAt(moveTarget.position);
	}
	
	override protected void _onScriptEvent(){
		if(_pos == null){
			_pos = new WMPoint(0,0,0);
			_pos.toVector3(_transform.position);
			// The animator is looked up only on the first event, together with the point.
			_animator = GetComponentInChildren<Animator>();
		}
		
		_animator.SetTrigger("move");
		World.tween.tween(_pos, 2, WMTweener.tweenDict("x", moveTarget.position.x, "z", moveTarget.position.z, "y", moveTarget.position.y-8.5f), true, "easeIn");
	}
}
