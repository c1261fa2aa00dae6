/*
 * A banana weapon dropped behind its origin car. The main banana is flung back in AIR with
 * gravity. When it lands it hides its mesh and collider, puffs smoke and spawns four child bananas
 * that fly out in a pattern set by the parent's lane, land and bob. In IDLE each banana counts
 * down its lifetime, 5 s for the main one and 4 s for a child, then SHRINK tweens its scale to
 * zero and marks it for deletion. A car hit while IDLE spins that car out and starts SHRINK at
 * once.
 */
using UnityEngine;

public class WeaponBanana : Weapon
{
	private BANANA_STATE _state;
	
	private WMTweener _tween;
	private WMPoint _angularVelocity;
	
	private float _lifetime;
	private bool _main;
	private int _childNum;
	private int _parentLane;
	private bool _shinking;
	
	/// <summary>
	/// Gravity adds to velocity.y, so a fling of -20 moves the banana to lower y for 0.4 s before
	/// it turns back and lands once y would pass above _landHeight.
	/// </summary>
	private float _landHeight = -0.75f;
	private float _gravity = 50f;
	
	
	
	private ParticleSystem _smokeParticles; 
	
	public WeaponBanana(Car[] pCars, Car pOrigin, int pChildNum, int pParentLane) : base(WEAPON_TYPE.BANANA, pCars, pOrigin)
	{
		_main = false;
		_lifetime = 4f;
		_childNum = pChildNum;
		_parentLane = pParentLane;
		_render.rotationZ = 270;
		
		_tween = new WMTweener();

		// _state starts at NONE so the AIR call below is not ignored as a repeat.
		_state = BANANA_STATE.NONE;
		_setState(BANANA_STATE.AIR);
	}
	
	public WeaponBanana(Car[] pCars, Car pOrigin) : base(WEAPON_TYPE.BANANA, pCars, pOrigin)
	{
		_main = true;
		_lifetime = 5f;
		_childNum = -1;
		_parentLane = pOrigin.lane;
		
		_pos.to(_origin.pos.x, _origin.pos.y-1f, _origin.pos.z-1f);
		
		_smokeParticles = _root.GetComponentInChildren<ParticleSystem>();
		
		_tween = new WMTweener();

		_state = BANANA_STATE.NONE;
		_setState(BANANA_STATE.AIR);
	}
	
	public override void update (float dt)
	{
		base.update(dt);
		
		switch(_state)
		{
		case BANANA_STATE.AIR:
			_velocity.y += _gravity*dt;
			// The check uses the next step's y; switching to IDLE zeroes velocity first, so the
			// position update below leaves the banana where it is.
			if(_pos.y+_velocity.y*dt > _landHeight)
			{
				_setState(BANANA_STATE.IDLE);
			}
			_updatePosFromVelocity(dt);
			_updateRotFromAngVelocity(dt);
			break;
		case BANANA_STATE.IDLE:
			_tween.update(dt);
			_lifetime -= dt;
			
			if(_lifetime <= 0)
			{
				_setState(BANANA_STATE.SHRINK);
			}
			break;
		case BANANA_STATE.HIT:
			
			break;
		case BANANA_STATE.SHRINK:
			_tween.update(dt);
			break;
		}
	}
	
	private void _onShrinkComplete(params object[] pParams)
	{
		doDelete = true;
	}
	
	protected override void _onCollision(Collider pCollider)
	{
		for(int i = 0; i < _cars.Length; i++)
		{
			if(_cars[i].elementCollider == pCollider)
			{
				// The origin car's collider is ignored, so the banana never affects its thrower.
				if(_cars[i] == _origin)
				{
					return;
				}
				
				_onCarHit(_cars[i]);
			}
		}
	}
	
	protected override void _onCarHit(Car pCar)
	{
		if(_state != BANANA_STATE.IDLE) return; // course correction is throwing bananas at the car when it's not ready and setting off the sound
		
		// AI cars and the player get different spin-out values, and only the player's hit is
		// logged.
		if (pCar.controlMode == CAR_CONTROL.AI)
		{
			pCar.doSpinOut(2, 0.25f, 1.5f);
		}
		else // Keyboard Mode    
		{
			pCar.doSpinOut(2, 0.35f, 1.5f);
			DataLogger.addGameAction("got hit by an item in race mode", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name+" "+ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track"))+""+ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.BANANA));
		}
		
		_setState(BANANA_STATE.SHRINK);
	}
	
	public override void dispose ()
	{
		_tween.stopAllTweens();
		_tween.dispose();
		_tween = null;
		
		base.dispose();
	}
	
	private void _setState(BANANA_STATE pState)
	{
		if(_state == pState)
		{
			return;
		}
		
		_state = pState;
		
		switch(pState)
		{
		case BANANA_STATE.AIR:
			if(_main)
			{
				// The main banana tumbles up to 60 degrees a second around y and 360 to 540 around
				// z; children only turn around y.
				_angularVelocity = new WMPoint(0, WMUtils.getRandom(-60, 60), WMUtils.getRandom(360, 540));
			}
			else
			{
				_angularVelocity = new WMPoint(0, WMUtils.getRandom(-360, 360), 0);
			}
			
			_setFlingVel();
			break;
		case BANANA_STATE.IDLE:
			_angularVelocity.to(0,0,0);
			_velocity.to(0,0,0);
			_doExplode();
			break;
		case BANANA_STATE.HIT:
			RalnoTec.instance.sound.playClip("weapon_banana_hit");
			break;
		case BANANA_STATE.SHRINK:
			_tween.tween(_render, 0.5f, WMTweener.tweenDict("scaleX",0,"scaleY",0,"scaleZ",0), true, "quad").onComplete(_onShrinkComplete);
			break;
		}
	}
	
	private void _setFlingVel()
	{
		if(_main)
		{
			// The faster the thrower goes, the faster the main banana flies back: origin speed 20
			// gives a z velocity of -50.
			_velocity.to(0, -20, -30-this._origin.speed);
			
			RalnoTec.instance.sound.playClip("weapon_banana_use");
		}
		else
		{
			// Each child gets a fixed x and z direction from its number and the lane, e.g. lane -1
			// child 2 gets (5, -20, 2.5); only child 3 plays the throw sound, so four children
			// give one.
			float hSpd = 5;
			float vSpd = -20;
			
			if(_parentLane == -1)
			{
				// Going Left
				switch(_childNum)
				{
				case 0:
					_velocity.to(0, vSpd, -hSpd);
					break;
				case 1:
					_velocity.to(0, vSpd, hSpd);
					break;
				case 2:
					_velocity.to(hSpd, vSpd, hSpd/2);
					break;
				case 3:
					_velocity.to(hSpd, vSpd, -hSpd/2);
					RalnoTec.instance.sound.playClip("weapon_banana_use");
					break;
				}
			}
			else if(_parentLane == 0)
			{
				// Going Middle
				switch(_childNum)
				{
				case 0:
					_velocity.to(0, vSpd, -hSpd);
					break;
				case 1:
					_velocity.to(0, vSpd, hSpd);
					break;
				case 2:
					_velocity.to(hSpd, vSpd, 0);
					break;
				case 3:
					_velocity.to(-hSpd, vSpd, 0);
					RalnoTec.instance.sound.playClip("weapon_banana_use");
					break;
				}
			}
			else
			{
				// Going Right
				switch(_childNum)
				{
				case 0:
					_velocity.to(0, vSpd, -hSpd);
					break;
				case 1:
					_velocity.to(0, vSpd, hSpd);
					break;
				case 2:
					_velocity.to(-hSpd, vSpd, -hSpd/2);
					break;
				case 3:
					_velocity.to(-hSpd, vSpd, hSpd/2);
					RalnoTec.instance.sound.playClip("weapon_banana_use");
					break;
				}
			}
			
			_pos.y--;
		}
	}
	
	private void _scaleToHalfSize()
	{
		_render.scaleX *= 0.5f;
		_render.scaleY *= 0.5f;
		_render.scaleZ *= 0.5f;
	}
	
	private void _resetRotation()
	{
		_render.rotationZ = _render.rotationY = _render.rotationX = 0f;
	}
	
	private void _doExplode(params object[] pParams)
	{
		if(_main)
		{
			// The main banana hides and stops colliding but stays alive as the smoke source; its
			// four children, numbered 0 to 3 and given the parent's lane, become the hazards.
			_root.GetComponentInChildren<BoxCollider>().enabled = false;
			_root.GetComponentInChildren<MeshRenderer>().enabled = false;
			_smokeParticles.Emit(10);			
			
			_scaleToHalfSize();
			_resetRotation();
			
			_pos.y = 0;
			applyRenderable();
			
			for(int i = 0; i < 4; i++)
			{
				addElement(new WeaponBanana(_cars, _origin, i, _parentLane));
			}
		}
		else
		{
			_pos.y = -0.6f;
			_doHover();
		}
	}
	
	private void _doHover(params object[] pParams)
	{
		if(_state == BANANA_STATE.IDLE)
		{
			// Each cycle dips y by 0.5 after a 0.2 s wait, returns, then calls itself again; the
			// loop stops once the state is no longer IDLE.
			_tween.tween(_pos, 0.2f, WMTweener.tweenDict("y",_pos.y-0.5f), true, "quad", 0.2f);
			_tween.tween(_pos, 0.2f, WMTweener.tweenDict("y",_pos.y), false, "quad", 0.0f).onComplete(_doHover);
		}
	}
	
	private void _updateRotFromAngVelocity(float dt)
	{
		_render.rotationX += _angularVelocity.x*dt;
		_render.rotationY += _angularVelocity.y*dt;
		_render.rotationZ += _angularVelocity.z*dt;
	}
}
