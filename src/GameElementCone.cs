/*
 * A cone that is destroyed and kicked when a car or any generic collider outside layer 11 hits it.
 * A car hit also slows the car slightly and plays a map-specific clip.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementCone : GameElement {
	public GameElementCone(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	/// <summary>
	/// Returns false only for colliders on layer 11; every other layer counts as a generic hit.
	/// </summary>
	protected override bool _checkGenericCollision (Collider pCollider)
	{
		//You can't hit a cone with yourself yay
		return (pCollider.gameObject.layer != 11);
	}
	
	protected override void _runGenericCollision ()
	{
		_onDestroy();
		_kick();
	}
	
	protected override void _runRepeatedCarCollision (Car pCar)
	{
		_onDestroy();
		_kick();
		// The cone passes 0.9 and 0.1 to doHit, a harder first value than the fence's 0.3 but
		// close to the tape's 0.7.
		pCar.doHit(0.9f, 0.1f, false);
		
		// Lab Rats and Mighty Med maps each get their own hit clip; any other map plays the
		// default cone clip.
		if(RalnoTec.instance.getInt("int_map_property") == PROPERTY.LAB_RATS.GetHashCode()) {
			RalnoTec.instance.sound.playClip("elem_cone_lab_hit", 1.0f, true);
		}
		else if(RalnoTec.instance.getInt("int_map_property") == PROPERTY.MIGHTY_MED.GetHashCode()) {
			RalnoTec.instance.sound.playClip("elem_cone_w5_hit", 1.0f, true);
		}
		else {
			RalnoTec.instance.sound.playClip("elem_cone_hit", 1.0f, true);
		}
		
		if(pCar.controlMode == CAR_CONTROL.PLAYER) {
			DataLogger.addGameAction("ran into a non-stopping obstacle", ConstantsGameplay.getDataForWorldId(DataCloud.instance.getString("string_pref_world")).name + " " + ConstantsGameplay.xmlStringToName(DataCloud.instance.getString("string_pref_track")) + " Cone");
		}
	}
}
