/*
 * Spikes that, on each repeated car collision, hit the car lightly, throw sparks, play a spike
 * clip and log the hit for the player's car.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementSpike : GameElement {
	public GameElementSpike(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		pCar.doHit(0.1f, 0.3f, false);
		// doSpark gets 100 and 0.5; the spikes themselves are left in place here.
		pCar.doSpark(100, 0.5f);
		RalnoTec.instance.sound.playClip("elem_spikes_hit", 1.0f, true);
	
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			DataLogger.addGameAction("ran into a stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Spike");
		}
	}
}
