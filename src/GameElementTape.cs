/*
 * Barrier tape that generic colliders outside layer 11 destroy. A car collision only hits the car,
 * adds smoke and plays a map-specific clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementTape : GameElement {
	public GameElementTape(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	protected override bool _checkGenericCollision (Collider pCollider)
	{
		//You can't hit a tape with yourself yay
		return (pCollider.gameObject.layer != 11);
	}
	protected override void _runGenericCollision ()
	{
		_onDestroy();
	}
	
	protected override void _runCarCollision (Car pCar)
	{
		// The tape is not destroyed on a car hit, unlike the fence, which calls _onDestroy first.
		pCar.doHit(0.7f, 0.2f, false);
		pCar.doHitSmoke(50, 0);
		
		// Lab Rats maps use a separate barrier clip; all others use the default one.
		if(RalnoTec.instance.getInt("int_map_property") == PROPERTY.LAB_RATS.GetHashCode()) {
			RalnoTec.instance.sound.playClip("elem_barrier_lab_hit", 1.0f, true);
		}
		else {
			RalnoTec.instance.sound.playClip("elem_barrier_hit", 1.0f, true);
		}
		
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			DataLogger.addGameAction("ran into a stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Tape");
		}
	}
}
