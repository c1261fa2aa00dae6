/*
 * A boot weapon placed on the origin car. It uses the car's col_car collider to place front and
 * back boot animators near the bumpers, grows in over 0.2 s, then plays init on every animator.
 * After 0.75 s it shrinks over 0.2 s and marks itself deleted. A car hit bounces the car, logs
 * hits on the player and plays a sound.
 */
using UnityEngine;

public class WeaponTheBoot : Weapon
{
	private WMTweener _tween;
	private float _lifetime;
	
	private bool _scalingDown;
		
	private Animator[] _animatorArray;
	
	public WeaponTheBoot(Car[] pCars, Car pOrigin) : base(WEAPON_TYPE.THE_BOOT, pCars, pOrigin)
	{
		_lifetime = 0.75f;
		
		_tween = new WMTweener();
		
		float frontBumperZ = 0;
		float backBumperZ = 0;
		
		Collider[] colliderArray = pOrigin.root.GetComponentsInChildren<Collider>();
		
		for (int i=0; i<colliderArray.Length; i++)
		{
			if (colliderArray[i].name == "col_car")
			{
				// _pos.z is moved back by the collider's and its parent's local z; each col_car
				// match subtracts again, and the last match sets the bumpers.
				_pos.z -= colliderArray[i].transform.localPosition.z;
				_pos.z -= colliderArray[i].transform.parent.localPosition.z;
				
				// Half the collider's z depth; with scales 2 and 1 the depth is 1 and the bumpers
				// sit 0.6 either side of _pos.z.
				float depth = colliderArray[i].transform.localScale.z * colliderArray[i].transform.parent.localScale.z / 2;
				
				frontBumperZ = _pos.z - depth * 0.6f;
				backBumperZ = _pos.z + depth * 0.6f;
			}
		}
		
		_animatorArray = _root.GetComponentsInChildren<Animator>();
		
		for (int i=0; i<_animatorArray.Length; i++)
		{
			if (_animatorArray[i].gameObject.name == "TheBootFront")
			{
				// transform.position is world space, so these values are world coordinates.
				_animatorArray[i].transform.position = new Vector3(-0.1f, 0.38f, frontBumperZ);
			}
			else if (_animatorArray[i].gameObject.name == "TheBootBack")
			{
				_animatorArray[i].transform.position = new Vector3(0.01f, 0.38f, backBumperZ);
			}
		}
		
		_tween.tween(_render, 0.2f, WMTweener.tweenDict("scaleX",1,"scaleY",1,"scaleZ",1), true, string.Empty).onComplete(_onStartAnimation);
		
		RalnoTec.instance.sound.playClip("weapon_boot_use");
	}
	
	private void _onStartAnimation(params object[] pParams)
	{
		for (int i=0; i<_animatorArray.Length; i++)
		{
			_animatorArray[i].Play("init");
		}
	}
	
	public override void update (float dt)
	{
		base.update (dt);
		
		_tween.update(dt);
		
		_lifetime -= dt;
		// _scalingDown makes the shrink tween start once even though _lifetime keeps falling.
		if(_lifetime <= 0 && !_scalingDown)
		{
			_scalingDown = true;
			
			_tween.tween(_render, 0.2f, WMTweener.tweenDict("scaleX",0,"scaleY",0,"scaleZ",0), true, string.Empty).onComplete(_onScaleComplete);
		}
	}
	
	private void _onScaleComplete(params object[] pParams)
	{
		doDelete = true;
	}
	
	protected override void _onCarHit(Car pCar)
	{
		if (pCar.controlMode == CAR_CONTROL.AI)
		{
			pCar.doBounce(10, 0.15f, 0.4f);
		}
		else // Keyboard Mode    
		{
			pCar.doBounce(4, 0.5f, 0.2f);
			DataLogger.addGameAction("got hit by an item in race mode", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name+" "+ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track"))+""+ConstantsGameplay.getStringFromWeaponType(WEAPON_TYPE.THE_BOOT));
		}
		
		RalnoTec.instance.sound.playClip("weapon_boot_hit");
	}
	
	public override void dispose ()
	{
		_tween.stopAllTweens();
		_tween.dispose();
		_tween = null;
		
		base.dispose();
	}
}
