/*
 * A boost pad that, on each repeated car collision, boosts that car, logs the hit for the player's
 * car only, and broadcasts a boost-pad event.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementBoostPad : GameElement {
	public GameElementBoostPad(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		pCar.doBoost();
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			// The log detail is the current world's name followed by the track name, both read
			// from stored preferences.
			DataLogger.addGameAction("hit a boost", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")));
		}
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_hit_boost_pad"));
	}
}
