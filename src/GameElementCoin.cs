/*
 * A collectible coin that spins its child model in place. When a car touches it, the coin logs the
 * pickup, tells the car through doPickup, moves itself under the car and plays a short
 * rise-and-shrink tween whose end calls _onDestroy. _refresh clears the picked-up flag so a reused
 * coin spins at idle speed again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementCoin : GameElement
{
	private bool _pickedUp;
	
	public GameElementCoin(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot) : base(pCars, pType, pReturn, pReturnRoot)
	{
		_pickedUp = false;
	}
	
	protected override void _findSubAsset()
	{
		// Left null if no child is named coin; update checks for null before spinning it.
		_subAsset = _rootTransform.FindChild("coin");
	}
	
	protected override void _refresh()
	{
		_pickedUp = false;
	}
	
	protected override void _runCarCollision(Car pCar)
	{
		DataLogger.addGameAction("picked up a coin in coin collect", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name+" "+ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")));
		_pickedUp = true;
		_doDistanceDispose = false;
		pCar.doPickup(_type);
		_rootTransform.parent = pCar.root.transform;
		// Read after reparenting, so the tweens below work in the car's local space.
		Vector3 v = _rootTransform.localPosition;
		_pos.toVector3(v);
		
		RalnoTec.instance.sound.playClip("elem_coin_pickup", 0.45f);
		// The second position tween waits 0.15 s and ends the coin through _onDestroy, while the
		// scale tweens grow it to 1.2 and then shrink it to 0.2.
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
			// After pickup the spin rises from 260 to 1080 degrees per second; at dt 0.02 that is
			// 5.2 versus 21.6 degrees a frame.
			if (_pickedUp)
				v.y -= 1080*dt;
			else
				v.y -= 260*dt;
			
			_subAsset.localRotation = Quaternion.Euler(v);
		}
	}
}
