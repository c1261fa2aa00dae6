/*
 * On each script event, plays the "Fire" trigger and enables a damage collider, then a WMTweener
 * timer's completion turns it off again.
 */
using UnityEngine;

public class Hulk : Script{
	private Animator _animator;
	private Collider _collider;
	
	public Hulk(){
	}
	
	override protected void _init(){
		// The collider is looked up under the parent, so this object needs a sibling named
		// "damageHulk" that has a BoxCollider.
		_collider = transform.parent.Find("damageHulk").GetComponent<BoxCollider>();
		_animator = GetComponentInChildren<Animator>();
	}
	
	override protected void _onScriptEvent(){
		_animator.SetTrigger("Fire");
		
		_collider.enabled = true;
		World.tween.timer(0.5f, 0.5f).onComplete(_disableCollider);
	}
	
	private void _disableCollider(params object[] pParams){
		_collider.enabled = false;
	}
}
