/*
 * An oil slick that spins out any car repeatedly colliding with it, plays an oil clip, and logs
 * the hit for the player's car as a stopping obstacle.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementSlick : GameElement {
	public GameElementSlick(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		// Nothing here destroys the slick, unlike the rock or cone handlers.
		pCar.doSpinOut(1, 0.8f, 0.8f, false);
		RalnoTec.instance.sound.playClip("elem_oil_hit", 1.0f, true);
		
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			DataLogger.addGameAction("ran into a stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Slick");
		}
	}
}
