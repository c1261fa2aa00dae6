/*
 * A pickup box that works like the coin but plays no sound and logs nothing, and it uses the
 * repeated-collision hook. A car whose weaponQueue is not empty gets nothing, and the box stays
 * for a later contact. Once taken, the box rides with the car, tweens up and shrinks, and
 * _onDestroy runs when the delayed tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementPickupBox : GameElement
{
	private bool _pickedUp;
	
	public GameElementPickupBox(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot) : base(pCars, pType, pReturn, pReturnRoot)
	{
		_pickedUp = false;
	}
	
	protected override void _findSubAsset()
	{
		_subAsset = _rootTransform.FindChild("box");
	}
	
	protected override void _refresh()
	{
		_pickedUp = false;
	}
	
	protected override void _runRepeatedCarCollision(Car pCar)
	{
		// _pickedUp blocks a second grab while the exit tweens play.
		if(_pickedUp || pCar.weaponQueue.Count > 0)
		{
			return;
		}


		_pickedUp = true;
		_doDistanceDispose = false;
		pCar.doPickup(_type);
		_rootTransform.parent = pCar.root.transform;
		Vector3 v = _rootTransform.localPosition;
		_pos.toVector3(v);

		// Same exit as the coin: up to y -1 centred on the car, then after 0.15 s to y -0.25 and
		// _onDestroy.
		World.tween.tween(_pos, 0.1f, WMTweener.tweenDict("y", -1, "x", 0, "z", 0), true, "easeOut");
		World.tween.tween(_pos, 0.1f, WMTweener.tweenDict("y", -0.25f), false, "easeOut", 0.15f).onComplete(_onDestroy);
		
		World.tween.tween(_render, 0.1f, WMTweener.tweenDict("scaleX", 1.2f, "scaleY", 1.2f, "scaleZ", 1.2f), true, "easeOut");
		World.tween.tween(_render, 0.1f, WMTweener.tweenDict("scaleX", 0.2f, "scaleY", 0.2f, "scaleZ", 0.2f), false, "easeIn", 0.15f);
	}
	
	public override void update(float dt)
	{
		base.update(dt);
		
		if (_subAsset != null)
		{
			Vector3 v = _subAsset.localRotation.eulerAngles;
			if (_pickedUp)
				v.y -= 1080*dt;
			else
				v.y -= 260*dt;
			
			_subAsset.localRotation = Quaternion.Euler(v);
		}
	}
}
