/*
 * A fence that is destroyed by any generic collider not on layer 11, and by a car collision. A car
 * hit also damages the car, puffs smoke and plays a map-specific clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementFence : GameElement {
	public GameElementFence(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	protected override bool _checkGenericCollision (Collider pCollider)
	{
		//You can't hit a fence with yourself yay
		return (pCollider.gameObject.layer != 11);
	}
	
	protected override void _runGenericCollision ()
	{
		_onDestroy();
	}
	
	/// <summary>
	/// Unlike the cone, this overrides _runCarCollision rather than the repeated-collision variant.
	/// </summary>
	protected override void _runCarCollision (Car pCar)
	{
		_onDestroy();
		pCar.doHit(0.3f, 0.2f, false);
		pCar.doHitSmoke(0, 0.0f);
		
		// Gravity Falls gets its own clip; every other map uses the default fence clip.
		if(RalnoTec.instance.getInt("int_map_property") == PROPERTY.GRAVITY_FALLS.GetHashCode()) {
			RalnoTec.instance.sound.playClip("elem_fence_gf_hit", 1.0f, true);
		}
		else {
			RalnoTec.instance.sound.playClip("elem_fence_hit", 1.0f, true);
		}
		
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			DataLogger.addGameAction("ran into a stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Fence");
		}
	}
}
