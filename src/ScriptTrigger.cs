/*
 * A trigger volume that fires event_fire_trigger with its trigger id when a listed car touches it.
 * After firing, _fired blocks further contacts until an event_reset_script with the same id
 * arrives and repeats is true. Any reset event reaching a trigger that does not repeat, or that
 * has no id, disables it whatever id the event carries. OnDisable then clears the car array
 * through _dispose, so later contacts are ignored. Subclasses extend _triggerEvent and _dispose
 * and call the base versions.
 */
using System;
using UnityEngine;

public class ScriptTrigger : MonoBehaviour
{
    public string trigger = System.String.Empty;

    public bool playerOnly = true;
    public bool repeats = false;

    protected bool _fired;

    /// <summary>
    /// Until setCarArray supplies this array, and again after _dispose clears it, every contact is
    /// ignored.
    /// </summary>
    private Car[] _allCars;

    void Start()
    {

        _fired = false;
        transform.gameObject.AddComponent<CollisionDelegate>().delegateOnCollision += _onCollision;
    }

    void OnEnable()
    {
        RalnoTec.instance.dispatcher.addEventListener("event_reset_script", _onEventResetScript);
    }

    void OnDisable()
    {
        _dispose();

        RalnoTec.instance.dispatcher.removeEventListener("event_reset_script", _onEventResetScript);
    }

    protected virtual void _dispose()
    {
        _allCars = null;
    }

    public void setCarArray(Car[] pAllCars)
    {
        _allCars = pAllCars;
    }

    private void _onCollision(Collider pCollider)
    {

        if (_allCars == null)
        {
            return;
        }
        if (_allCars.Length > 0 && !_fired) {

            // Only the first car is checked, and only when it is primary; if it is not primary,
            // the else branch lets any listed car fire the trigger even when playerOnly is set.
            if (playerOnly && _allCars[0].primary)
            {
                if (_allCars[0].elementCollider == pCollider)
                {
                    _triggerEvent();
                }
            }
            else
            {
                for (int i = 0; i < _allCars.Length; i++)
                {
                    if (_allCars[i].elementCollider == pCollider)
                    {
                        _triggerEvent();
                    }
                }
            }
        }
    }

    protected void _onEventResetScript(WMEvent pEvent)
    {
        if (!repeats || trigger == String.Empty)
        {
            // Disabling runs OnDisable, which removes this listener, so a trigger that does not
            // repeat handles one reset event at most.
            this.enabled = false;
            return;
        }

        if (Convert.ToString(pEvent.data["id"]) == trigger)
        {
            _fired = false;
        }
    }

    protected virtual void _triggerEvent()
    {
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_fire_trigger", "id", trigger));

        // Set after the dispatch, so listeners that run inside dispatchEvent still see _fired as
        // false.
        _fired = true;
    }

}
