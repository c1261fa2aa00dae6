/*
 * A breakable crate. A generic collision destroys it and plays one of two smash clips, alternating
 * through a flag shared by all boxes. It also spawns a debris effect whose pieces are flung and
 * randomly scaled.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameElementBox : GameElement {
	public GameElementBox(Car[] pCars, GAME_ELEMENT_TYPE pType, Dictionary<GAME_ELEMENT_TYPE, List<GameElement>> pReturn, Transform pReturnRoot):base(pCars, pType, pReturn, pReturnRoot) {
	}
	
	/// <summary>
	/// Static, so the single/multi alternation runs across every box instance rather than per box.
	/// </summary>
	private static bool playedSound1Last = false;
	
	protected override void _runGenericCollision ()
	{
		_onDestroy();
		if(playedSound1Last) {
			RalnoTec.instance.sound.playClip("elem_crate_smash_multi", 0.65f, false);
			playedSound1Last = false;
		}
		else {
			RalnoTec.instance.sound.playClip("elem_crate_smash_single", 0.65f, false);
			playedSound1Last = true;
		}
		
		//Spawn others
		GameObject obj = null;
		
		//Holy cow please don't hurt me
		//WHY DON'T I JUST USE A STRING AND COMPARE IT TO A DICTIONARY RATHER THAN MULTIPLE SWITCH CASE CHECKS
		//due diligence?
		if(RalnoTec.instance.getInt("int_map_property") == PROPERTY.SW_LOTHAL.GetHashCode()) {
			switch(_type) {
				case GAME_ELEMENT_TYPE.BOX:	obj = RalnoTec.instance.assets.getAsset("Prefabs/Effects/EffectBoxDebris");	break;
			}
		}
		else {
			obj = RalnoTec.instance.assets.getAsset("Prefabs/Effects/EffectBoxDebris");
		}
		
		if(obj != null) {
			obj.AddComponent<LifetimeDestroy>();
			
			// Debris starts 2 units above the box's root and 2 units toward -z.
			Vector3 pos = _rootTransform.position;
			pos.y += 2.0f;
			pos.z -= 2.0f;
			obj.transform.position = pos;
			
			Rigidbody[] bodies = obj.GetComponentsInChildren<Rigidbody>();
			foreach(Rigidbody body in bodies) {
				// Each piece gets its own random push: -20..20 sideways, 60..90 up, and -50..-200
				// along z.
				body.AddForce(
					new Vector3(
						WMUtils.getRandom(-20f, 20f),
						WMUtils.getRandom(60f, 90f),
						-WMUtils.getRandom(50f, 200f)
					)
				);
			}
			
			Transform[] tranforms = obj.GetComponentsInChildren<Transform>();
			foreach(Transform tf in tranforms) {
				// The debris root keeps its scale; only its child transforms get a random 0.3..0.8
				// scale on each axis.
				if(tf == obj.transform) {
					continue;
				}
				tf.localScale = new Vector3(
					WMUtils.getRandom(0.3f, 0.8f, false),
					WMUtils.getRandom(0.3f, 0.8f, false),
					WMUtils.getRandom(0.3f, 0.8f, false)
				);
			}
		}
	}
}
