/*
 * Makes a dragon breathe fire when its script event fires. The firing animation flag is raised,
 * and 0.15 seconds later the particle emitter turns on and the flag drops. Emission stops one
 * second after that. Once the first event has run, Update keeps copying the stored WMPoint into
 * the transform position.
 */
using UnityEngine;
using System.Collections;

public class Dragon : Script{
	private Animator _animator;
	private ParticleSystem _emitter;
	
	private WMPoint _pos;
	private Transform _transform;

	private void Update(){
		if(_pos != null)
			_transform.position = _pos.vector3;
	}
	
	override protected void _init(){
		_transform = transform;
		
		_animator = GetComponentInChildren<Animator>();
		_emitter = GetComponentInChildren<ParticleSystem>();
		
		_emitter.enableEmission = false;
	}
	
	override protected void _onScriptEvent(){
		// The point is created only on the first event, from the current position, so later events
		// reuse it.
		if(_pos == null){
			_pos = new WMPoint(0,0,0);
			_pos.toVector3(_transform.position);
		}
		
		StartCoroutine("enableFiring");
	}
	
	IEnumerator enableFiring() {
		_animator.SetBool("firing", true);
		yield return new WaitForSeconds(0.15f);
		_emitter.enableEmission = true;
		_animator.SetBool("firing", false);
		
		yield return new WaitForSeconds(1);
		_emitter.enableEmission = false;
		StopCoroutine ("enableEmitter");
	}
}
