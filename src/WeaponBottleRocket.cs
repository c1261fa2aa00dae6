/*
 * A rocket fired forward from the origin car. In FIRED it starts at the origin's speed or 15,
 * whichever is larger, speeds up toward 40, moves to lower z and spins and bobs its rocket child.
 * After 5 s, or on hitting a car other than its origin or a collider on layer 10 or 12, it
 * switches to EXPLODE. EXPLODE hides the asset, plays the explosion particles, slows down and
 * marks the rocket deleted after 1 s.
 */
using UnityEngine;

public class WeaponBottleRocket : Weapon
{
	
	private float _maxSpeed = 40;
	private float _acceleration = 10;

	private ROCKET_STATE _state;
	private float _lifetime;
	
	private float _sin;
	private float _speed;
	
	private Vector3 _rootRotation;
	private Transform _child;
	
	public WeaponBottleRocket(Car[] pCars, Car pOrigin) : base(WEAPON_TYPE.BOTTLE_ROCKET, pCars, pOrigin)
	{
		_rootRotation = new Vector3();
		_state = ROCKET_STATE.NONE;
		_setState(ROCKET_STATE.FIRED);
	}
	
	public override void update (float dt)
	{
		base.update (dt);
		
		switch(_state)
		{
		case ROCKET_STATE.FIRED:
			// Speed is checked before adding, so it can pass 40 by one step; an origin speed of 10
			// starts at 15 and reaches 40 in 2.5 s.
			if(_speed < _maxSpeed)
			{
				_speed += _acceleration*dt;
			}
			
			_pos.z -= _speed*dt;
			
			_rootRotation.z = WMUtils.normalizeAngle(_rootRotation.z + 600*dt);
			_child.localRotation = Quaternion.Euler(_rootRotation);
			
			_sin += dt*8f;
			_child.localPosition = new Vector3(0,Mathf.Sin(_sin)*0.25f,0);
			
			_lifetime -= dt;
			if(_lifetime <= 0)
			{
				_setState(ROCKET_STATE.EXPLODE);
			}
			break;
		case ROCKET_STATE.EXPLODE:
			// EXPLODE sets acceleration to -40, so a rocket at 40 stops in about 1 s; any dip
			// below zero is clamped on the next frame.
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
			break;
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
			RalnoTec.instance.sound.playClip("weapon_missile_use");
			_pos.to(_origin.pos.x, _origin.pos.y-1, _origin.pos.z-1);
			_lifetime = 5;
			_speed = Mathf.Max(_origin.speed, 15);
			// Looked up once at launch; update moves and turns it every frame.
			_child = _root.transform.FindChild("rocket").transform;
			_sin = 0f;
			break;
		case ROCKET_STATE.EXPLODE:
			RalnoTec.instance.sound.playClip("weapon_missile_hit");
			
			Renderer[] r = _root.GetComponentsInChildren<Renderer>();
			for(int i = 0; i < r.Length; i++)
			{
				if(r[i].name == "asset")
				{
					r[i].enabled = false;
				}
			}
			
			ParticleSystem[] p = _root.GetComponentsInChildren<ParticleSystem>();
			for(int i = 0; i < p.Length; i++)
			{
				if(p[i].name == "explosion" || p[i].name == "smilies")
				{
					p[i].enableEmission = true;
					p[i].Play();
				}
				else
				{
					p[i].enableEmission = false;
				}
			}
			
			_lifetime = 1;
			_acceleration = -40;
			break;
		}
	}
	
	protected override void _onCollision(Collider pCollider)
	{
		if(_state == ROCKET_STATE.FIRED)
		{
			for(int i = 0; i < _cars.Length; i++)
			{
				// Null or deleted cars are skipped, and the origin car ends the check with no
				// effect.
				if(_cars[i] != null && !_cars[i].doDelete && _cars[i].elementCollider == pCollider)
				{
					if(_cars[i] == _origin)
					{
						return;
					}
					
					_onCarHit(_cars[i]);
					
					return;
				}
			}
			
			if(pCollider.gameObject.layer == 10 || pCollider.gameObject.layer == 12)
			{
				// Speed is zeroed so the explosion stays where the rocket hit.
				_speed = 0;
				_setState(ROCKET_STATE.EXPLODE);
			}
		}
	}
	
	protected override void _onCarHit(Car pCar)
	{
		if(_state == ROCKET_STATE.FIRED)
		{			
			// AI and player cars get different bounce values, only the player's hit is logged, and
			// every hit car is shaken.
			if (pCar.controlMode == CAR_CONTROL.AI)
			{
				pCar.doBounce(10, 0.01f, 1.5f);
			}
			else // Keyboard Mode     
			{
				pCar.doBounce(5, 0.25f, 0.7f);
				DataLogger.addGameAction("got hit by an item in race mode", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name+" "+ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track"))+""+ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.BOTTLE_ROCKET));
			}
			pCar.doShake(0.1f, 0.15f);
			
			_setState(ROCKET_STATE.EXPLODE);
		}
	}
}
