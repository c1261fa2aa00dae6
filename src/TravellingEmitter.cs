using UnityEngine;

/// <summary>
/// Particle emitter that moves to the given position and emits on an event, keyed by id, so a
/// single emitter can follow an object.
/// </summary>
public class TravellingEmitter : Element {
	ParticleSystem _emitter;
	string _id;
	public TravellingEmitter(string pId, string pAsset):base(WMUtils.dictionaryFromStringsandValues("asset", pAsset)) {
		_emitter = _root.GetComponentInChildren<ParticleSystem>();
		if(_emitter == null) {
			Debug.Log("[TravellingEmitter](new) Emitter is null in emitter id: \"" + pId + "\"");
		}
		else {
			_emitter.Play();
			// The system keeps playing with its rate at 0, so particles appear only through
			// explicit Emit calls.
			_emitter.emissionRate = 0;
		}
		_id = pId;
		RalnoTec.instance.dispatcher.addEventListener("event_emit_particle", _onEventEmit);
	}
	
	public override void dispose ()
	{
		_emitter = null;
		RalnoTec.instance.dispatcher.removeEventListener("event_emit_particle", _onEventEmit);
		base.dispose ();
	}
	
	private void _onEventEmit(WMEvent pEvent) {
		/*EVENT
		 * id 		: type: string	: details: The emitter id. This is the id that the Element uses to determine to no if he's gonna catch the event on not.
		 * 
		 * pos 		: type: WMPoint	: details: The world position to advance to in world co-ordinates.
		 * 
		 * count 	: type: int		: details: The number of _emitter being emitted at the specific moment this event is received. If this is zero, no particles will be omitted.
		 */
		string id = System.Convert.ToString(pEvent.data["id"]);
		if(id != _id) {
			return;
		}
		
		_pos.toPoint((WMPoint) pEvent.data["pos"]);
		render();
		applyRenderable();
		
		if(_emitter != null) _emitter.Emit(System.Convert.ToInt32(pEvent.data["count"]));
	}
}
