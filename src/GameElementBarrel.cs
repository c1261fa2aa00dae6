/*
 * A barrel that, on each repeated car collision, kicks itself away and plays a thud clip without
 * calling anything on the car.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementBarrel : GameElement {
	public GameElementBarrel(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		_kick();
		RalnoTec.instance.sound.playClip("elem_generic_thud", 1.0f, true);
	}
}
