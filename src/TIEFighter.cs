/*
 * Flies a ship through a chain of TweenControlStep waypoints, starting at tweenStart.next.
 * Position and Euler angles are tweened inside WMPoints, and Update copies them to the transform
 * while the ship is active. Finishing each rotation tween starts the next step, and a null step
 * ends the flight. During a flight, once shootDelay has run out, it plays a laser sound and puts
 * the sibling "lasers" transform at the ship. From then on the lasers move 150 units per second
 * along their local -z, so each activation fires once.
 */
using UnityEngine;

public class TIEFighter : Script{
	public TweenStartBG tweenStart;
	
	private TweenControlStep _tweenStep;
	
	// Tween vars
	private WMPoint _pos;
	private WMPoint _rotation;
	
	private Transform _transform;
	
	private bool _active;
	
	// Shooting
	private Transform _lasersTransform;
	public float shootDelay;
	private float _shootTimer;
	
	public bool playFlightSound;
	
	public TIEFighter(){
	}
	
	private void Update(){
		if(_active){
			_transform.position = _pos.vector3;
			_transform.eulerAngles = _rotation.vector3;
			
			// Shooting
			if(_lasersTransform != null){
				if(_shootTimer > 0){
					_shootTimer -= Time.deltaTime;
					if(_shootTimer <= 0){
						RalnoTec.instance.sound.playClip("starwars_sfx_laser"+WMUtils.getRandom(1,2,true),1.0f,true,false,false);
						_lasersTransform.position = _transform.position;
						_lasersTransform.rotation = _transform.rotation;
					}
				}else{
					_lasersTransform.Translate(0,0,-150*Time.deltaTime);
				}
			}
		}
	}
	
	override protected void _init(){
		_transform = transform;
		_lasersTransform = _transform.parent.FindChild("lasers");
		
		if(tweenStart != null && tweenStart.next != null){
			_transform.position = tweenStart.transform.position;
			_transform.LookAt(tweenStart.next.transform.position);
			// LookAt aims +z at the first waypoint, so turning 180 degrees about y makes -z, the
			// direction the lasers travel, face it instead.
			_transform.Rotate(new Vector3(0,180,0));
		}
		if(_lasersTransform != null){
			_lasersTransform.position = _transform.position;
			_lasersTransform.rotation = _transform.rotation;
		}
	}

	override protected void _onScriptEvent () {
		// State and sound are set up only when the ship is inactive, but every event restarts the
		// path from the first step.
		if(!_active){
			_pos = new WMPoint(0,0,0);
			_pos.toVector3(_transform.position);
			_rotation = new WMPoint(0,0,0);
			_rotation.toVector3(_transform.eulerAngles);
			
			_active = true;
			_shootTimer = shootDelay;
			
			if(playFlightSound)
				RalnoTec.instance.sound.playClip("starwars_sfx_TIEfly"+WMUtils.getRandom(1,3,true),0.75f,true,false,false);
		}
		
		// With no tweenStart, null is passed and the ship just deactivates.
		_startTween(tweenStart != null ? tweenStart.next : null);
	}
	
	private void _startTween(TweenControlStep pTweenControlStep){
		_tweenStep = pTweenControlStep;
		
		if(_tweenStep!=null){
			Transform stepTransform = _tweenStep.transform;
			World.tween.tween(_pos, _tweenStep.time, WMTweener.tweenDict("x",stepTransform.position.x,"z",stepTransform.position.z,"y",stepTransform.position.y), true, _tweenStep.getEase());
			
			// Each target angle is moved within 180 degrees of the current one so the tween turns
			// the short way. For example, a target of 350 with current 10 becomes -10.
			float x = getCloserAngle(stepTransform.eulerAngles.x, _rotation.x);
			float y = getCloserAngle(stepTransform.eulerAngles.y, _rotation.y);
			float z = getCloserAngle(stepTransform.eulerAngles.z, _rotation.z);
			World.tween.tween(_rotation, _tweenStep.time, WMTweener.tweenDict("x",x,"z",z,"y",y), true, _tweenStep.getEase()).onComplete(_tweenComplete);
		}else{
			_active = false;
		}
	}
	
	/// <summary>
	/// Registered on the rotation tween, so the next step begins only after both tweens of this
	/// step have the same duration finished.
	/// </summary>
	private void _tweenComplete(params object[] pParams){
		_startTween(_tweenStep.nextStep);
	}
	
	private float getCloserAngle(float tAngle, float tCompareTo){
		float differance = (tAngle - tCompareTo);
		if(differance > 180)
			return tAngle - 360;
		else if(differance < -180)
			return tAngle + 360;
		return tAngle;
	}
}
