/*
 * A trampoline that gives each repeatedly colliding car a boost jump, passing 2 and 0.15, and
 * plays a bounce-pad clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementTrampoline : GameElement {
	public GameElementTrampoline(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		pCar.doBoostJump(2, 0.15f);
		RalnoTec.instance.sound.playClip("elem_bounce_pad_hit", 1.0f, true);
	}
}
