/*
 * The base class for behaviours driven by named triggers. While enabled, it listens for
 * event_fire_trigger and calls _onScriptEvent only when the event's id, as a string, equals a
 * non-empty trigger. Start calls _init once, so subclasses put their setup there.
 */
using System;
using UnityEngine;

public class Script : MonoBehaviour
{
    public string trigger = System.String.Empty;

	void Start()
    {
        _init();
    }

    void OnEnable()
    {
        RalnoTec.instance.dispatcher.addEventListener("event_fire_trigger", _onEventFireTrigger);
    }

    void OnDisable()
    {
        RalnoTec.instance.dispatcher.removeEventListener("event_fire_trigger", _onEventFireTrigger);
    }

    private void _onEventFireTrigger(WMEvent pEvent)
    {
        // An empty trigger never matches, so a script with no trigger set never reacts.
        if(trigger == String.Empty || Convert.ToString(pEvent.data["id"]) != trigger)
        {
            return;
        }
        
        _onScriptEvent();
    }

    protected virtual void _init()
    {
    }

    protected virtual void _onScriptEvent()
    {
    }
}
