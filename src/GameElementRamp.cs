/*
 * A ramp that makes a car jump, passing 6 and true, on every repeated collision. It logs the jump
 * for the player's car and plays a ramp clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementRamp : GameElement {
	public GameElementRamp(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		pCar.doJump(6f, true);
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			DataLogger.addGameAction("took a ramp", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")));
		}
		RalnoTec.instance.sound.playClip("elem_ramp_hit", 1.0f, true);
	}
}
