/*
 * A rock that bounces a colliding car and is destroyed. Generic collisions destroy and kick it,
 * except on one map property.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementRock : GameElement {
	public GameElementRock(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	protected override bool _checkGenericCollision (Collider pCollider)
	{
		//You can't hit a rock with yourself yay
		return (pCollider.gameObject.layer != 11);
	}
	
	protected override void _runGenericCollision ()
	{
		// On the Kickin It map a generic hit leaves the rock in place; elsewhere the rock is
		// destroyed and kicked away.
		if(RalnoTec.instance.getInt("int_map_property") != PROPERTY.KICKIN_IT.GetHashCode()) {
			_onDestroy();
			_kick();
		}
	}
	
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		// A car hit destroys the rock but, unlike the generic case, does not kick it.
		_onDestroy();
		pCar.doBounce(0.75f, 0.7f, 0.2f, false);
		RalnoTec.instance.sound.playClip("elem_rock_hit", 1.0f, true);
		
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			DataLogger.addGameAction("ran into a stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Rock");
		}
	}
}
