/*
 * An obstacle that, on car contact, calls _kick, hits the car with doHit, plays a thud and logs
 * the event when the car is the player's.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameElementTotem : GameElement
{
	public GameElementTotem(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot) : base(pCars, pType, pReturn, pReturnRoot)
	{		
	}
	
	protected override void _runCarCollision(Car pCar)
	{
		_kick();
		
		pCar.doHit(0.9f, 0.1f);
		RalnoTec.instance.sound.playClip("elem_generic_thud");
		
		// Only the player's car is logged, so analytics reflect the player alone.
		if (pCar.controlMode == CAR_CONTROL.PLAYER)
		{
			DataLogger.addGameAction("ran into a stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name+" "+ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track"))+" Totem");
		}
	}
}
