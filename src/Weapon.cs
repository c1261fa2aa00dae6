using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base projectile. It hooks a CollisionDelegate onto every child collider and passes hits to the
/// overridable _onCarHit and _onHit.
/// </summary>
public class Weapon : Element {
	protected Car[] _cars;
	protected Car _origin;
	public Weapon(WEAPON_TYPE pType, Car[] pCars, Car pOrigin):base(initData(pType)) {
		_cars = pCars;
		_origin = pOrigin;
		
		//Give the Collider some init function to do whatever when it collides with a car
		Collider[] colliders = _root.GetComponentsInChildren<Collider>();
		for(int i = 0;i < colliders.Length; i++) {
			colliders[i].transform.gameObject.AddComponent<CollisionDelegate>().delegateOnCollision += _onCollision;
		}
	}
	
	public static Dictionary<string, object> initData(WEAPON_TYPE pType) {
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("asset", ConstantsGameplay.getAssetFromWeaponType(pType));
		data.Add("id", ConstantsGameplay.getStringFromWeaponType(pType));
		return data;
	}
	
	protected virtual void _onCollision(Collider pCollider) {
		
		/* For each car: 
		 * 1. Check to see if the collider is the given car.
		 * 2. Check to see if the car at that point in the array has been deleted.
		 * 3. Check to see if the car is the weapon's owner.
		 * 4. ... whatever the weapon is supposed to do at that point .....
		 */
		
		for(int i = 0; i < _cars.Length; i++) {
			if(_cars[i] != null) {
				if(!_cars[i].doDelete) {
					if(_cars[i].elementCollider == pCollider) {
						//Suprise, you've hit yourself in the ass with a missile.
						//Thats what you get for trying to throw them yourself ;)
						if(_cars[i] == _origin) {
							// Hitting the owner aborts the handler and also skips _onHit.
							return;
						}
						
						//YOU'RE A PRETTY BAD DUDE
						_cars[i].doShake(0.1f, 0.15f);
						_origin.doShake(0.1f, 0.15f);
						_onCarHit(_cars[i]);
					}
				}
			}
		}
		// Runs for any collider, including ones that are not cars.
		_onHit();
	}
	protected virtual void _onCarHit(Car pCar) {
		
	}
	protected virtual void _onHit() {
		
	}
	
	public override void dispose ()
	{
		_origin = null;
		_cars = null;
		base.dispose ();
	}
}
