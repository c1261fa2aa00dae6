/*
 * On each event_start_boost, plays this object's "stomp" animation and queues "idle" after it; the
 * listener is added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class TestAnimation : MonoBehaviour
{
	private Animation _anim;
	
	private void Start ()
	{
		_anim		= this.GetComponent<Animation>();

		RalnoTec.instance.dispatcher.addEventListener("event_start_boost", _onBoostStart);
	}
	
	private void Update ()
	{
	}

	private void OnDestroy ()
	{
		RalnoTec.instance.dispatcher.removeEventListener("event_start_boost", _onBoostStart);
	}

	private void _onBoostStart (WMEvent pEvent)
	{
		_anim.Play("stomp");
		_anim.PlayQueued("idle");
	}	
}
