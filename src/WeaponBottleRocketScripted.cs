/*
 * A scripted rocket that starts at the origin car and is placed on a path through a point 35 units
 * ahead of it, coming from below, the front, the left or the right. The constructor works out how
 * far the rocket travels while the car covers 70 units at its current speed. It then sets the
 * start that far back along the rocket's path. The rocket grows from 0.1 scale, flies for up to 6
 * s and then shrinks away; touching the origin car or a layer 11 collider makes it explode
 * instead.
 */
using UnityEngine;

public class WeaponBottleRocketScripted : Weapon
{
	
	private float _maxSpeed = 5;
	private float _acceleration = 5;
	
	private ROCKET_STATE _state;
	private float _lifetime;
	
	private float _sin;
	private float _speed;
	
	private Vector3 _rootRotation;
	private Transform _child;
	
	private ROCKET_DIRECTION _direction;
	private float _missileDistance;
	private float _missileDistance1;
	private float _missileDistance2;
	private float _missileTime;
	private float _missileTime1;
	private float _missileTime2;
	private float _carDistance;
	private float _carVelocity;
	private float _carTime;
    
	public WeaponBottleRocketScripted(Car pOrigin, ROCKET_DIRECTION pDirection) : base(WEAPON_TYPE.BOTTLE_ROCKET, null, pOrigin)
    {
		_pos.x = _origin.pos.x;
		_pos.y = _origin.pos.y;
		_pos.z = _origin.pos.z;
		
		_direction = pDirection;

		_lifetime = 6.0f;
		_speed = 0;
		_sin = 0;
		
		_rootRotation = Vector3.zero;
		_child = _rootTransform.FindChild("rocket").transform;
		
		// Gravity is off so physics does not pull the rocket while update moves _pos.
		_root.AddComponent<Rigidbody>();
		_root.rigidbody.useGravity = false;
		
		_carDistance = 35;
		_carVelocity = _origin.speed;
		
		// Worked example at car speed 35: _carTime = 70/35 = 2 s and _missileTime1 = 5/5 = 1 s, so
		// _missileDistance1 = 25/10 = 2.5 and one more second at top speed adds 5, giving a start
		// 7.5 units back from the point 35 ahead.
		_carTime = _carDistance * 2 / _carVelocity;
		_missileTime1 = _maxSpeed / _acceleration;
		
		if (_missileTime1 < _carTime)
		{
			_missileDistance1 = _maxSpeed * _maxSpeed / (2 * _acceleration);
			
			_missileTime2 = _carTime - _missileTime1;
			_missileDistance2 = _maxSpeed * _missileTime2;
		}
		else
		{
			// If the car time is shorter than the spin-up time, the rocket only accelerates and
			// covers half of acceleration times time squared.
			_missileDistance1 = 0.5f * _acceleration * _carTime * _carTime;
			_missileDistance2 = 0;
		}
		
		_missileDistance = _missileDistance1 + _missileDistance2;
		
		switch (_direction)
		{
			// DOWN starts _missileDistance lower in y and moves up; the others sit at y -1.4 and
			// are turned to face along their path.
			case ROCKET_DIRECTION.DOWN:
				
				_render.rotationX = 270;
				
				_pos.y -= _missileDistance;
				_pos.z -= _carDistance;
				
				break;
			case ROCKET_DIRECTION.FRONT:
				
				_render.rotationY = 180;
				
				_pos.y = -1.4f;
				_pos.z -= _carDistance + _missileDistance;
				
				break;
			case ROCKET_DIRECTION.LEFT:
				
				_render.rotationY = 270;
				
				_pos.y = -1.4f;
				_pos.x -= _missileDistance;
				_pos.z -= _carDistance;
				
				break;
			case ROCKET_DIRECTION.RIGHT:
				
				_render.rotationY = 90;
				
				_pos.y = -1.4f;
				_pos.x += _missileDistance;
				_pos.z -= _carDistance;
				
				break;
		}
		
		// Starts small; the FIRED tween grows it to full size over 1 s.
		_render.scaleX = _render.scaleY = _render.scaleZ = 0.1f;
		
        _state = ROCKET_STATE.NONE;
        _setState(ROCKET_STATE.FIRED);
    }
	
	public override void update (float dt)
	{
		switch(_state)
		{
		case ROCKET_STATE.FIRED:
			
			// Speed rises by 5 per second and is clamped back to 5 if a step passes it.
			if (_speed < _maxSpeed)
			{
				_speed += _acceleration*dt;
			}
			else if (_speed > _maxSpeed)
			{
				_speed = _maxSpeed;
			}
			
			switch (_direction)
			{
				case ROCKET_DIRECTION.DOWN:
					_pos.y += _speed*dt;
					
					break;
				case ROCKET_DIRECTION.LEFT:
				case ROCKET_DIRECTION.RIGHT:
				case ROCKET_DIRECTION.FRONT:
					
					// Side and front rockets move along the negative forward axis of the root, so
					// their direction follows the rotation chosen in the constructor.
					_pos.addVector3(_rootTransform.forward * -_speed * dt);
					
					break;
			}
			
			_doRocketMotion(dt);
			
			_lifetime -= dt;
			if(_lifetime <= 0)
			{
				// Running out of time shrinks the rocket rather than exploding it.
				_setState(ROCKET_STATE.SHRINK);
			}
			break;
		case ROCKET_STATE.EXPLODE:
			if(_lifetime>0)
			{
				_doRocketMotion(dt);
				
				if(_speed > 0)
				{
					_speed += _acceleration*dt;
					_pos.z -= _speed*dt;
				}
				else if(_speed < 0)
				{
					_speed = 0;
				}
				
				_lifetime -= dt;
				if(_lifetime <= 0)
				{
					doDelete = true;
				}
			}
			
			break;
		}
		
		// base.update runs after the state logic and never while the state is NONE.
		if(_state!=ROCKET_STATE.NONE)
		{
			base.update (dt);
		}
	}
	
	private void _setState(ROCKET_STATE pState)
	{
		if(_state == pState)
		{
			return;
		}
		
		_state = pState;
		
		switch(pState)
		{
		case ROCKET_STATE.FIRED:
			World.tween.tween(_render, 1.0f, WMTweener.tweenDict("scaleX",1,"scaleY",1,"scaleZ",1), true, "quad");
			
			break;
		case ROCKET_STATE.EXPLODE:
			RalnoTec.instance.sound.playClip("weapon_missile_hit");
			
			foreach(Renderer r in _root.GetComponentsInChildren<Renderer>())
			{
				if(r.name == "asset")
				{
					r.enabled = false;
				}
			}
			
			foreach(ParticleSystem p in _root.GetComponentsInChildren<ParticleSystem>())
			{
				if(p.name == "explosion" || p.name == "smilies")
				{
					p.enableEmission = true;
					p.Play();
				}
				else
				{
					p.enableEmission = false;
				}
			}
			
			_lifetime = 1;
			_acceleration = -40;
			break;
		case ROCKET_STATE.SHRINK:
			World.tween.tween(_render, 0.5f, WMTweener.tweenDict("scaleX",0,"scaleY",0,"scaleZ",0), true, "quad").onComplete(_onShrinkComplete);
			break;
		}
	}
	
	private void _onShrinkComplete(params object[] pParams)
	{
		doDelete = true;
	}
	
	protected override void _onCollision(Collider pCollider)
	{
		if(_state == ROCKET_STATE.FIRED)
		{
			// Only the origin car counts as a car hit: it logs, dispatches event_missile_hit,
			// shakes the car and explodes carrying the car's speed.
			if(_origin.elementCollider == pCollider)
			{				
				DataLogger.addGameAction("got hit with a missile in missile mania", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name+" "+ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")));
				RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_missile_hit"));
				
				_origin.doShake(0.1f, 0.15f);
				_speed = _origin.speed;
				_setState(ROCKET_STATE.EXPLODE);
			}
			else if(pCollider.gameObject.layer == 11)
			{
				_speed = 0;
				_setState(ROCKET_STATE.EXPLODE);
			}
		}
	}
	
	private void _doRocketMotion(float dt)
	{
		_rootRotation.z = WMUtils.normalizeAngle(_rootRotation.z + 600*dt);
		_child.localRotation = Quaternion.Euler(_rootRotation);
		
		_sin += dt*5f;
		_child.localPosition = new Vector3(0,Mathf.Sin(_sin)*0.25f,0);
	}
}
