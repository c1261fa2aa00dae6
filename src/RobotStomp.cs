/*
 * A robot that sways in place and stomps when its trigger fires. _init copies the local position
 * into a WMPoint, remembers y and z, and starts an idle tween loop on z. _onScriptEvent drops x
 * and y to 0 with a bounce, then tweens y back to its start. When that finishes, it sends
 * event_reset_script with this trigger id, so a matching ScriptTrigger can be fired again, and it
 * restarts the idle loop. Update copies the tweened point into localPosition on every frame.
 */
using UnityEngine;

public class RobotStomp : Script
{
    
    private float _originY;
    private float _originZ;

    private WMPoint _pos;
    private Transform _transform;

    void Update()
    {
        // _pos stays null until _init runs from Start, so this check stops Update from using it
        // before then.
        if (_pos != null)
        {
            _transform.localPosition = _pos.vector3;
        }
    }

    protected override void _init()
    {
        _pos = new WMPoint(0,0,0);

        _transform = transform;

        _pos.toVector3(_transform.localPosition);

        _originY = _pos.y;
        _originZ = _pos.z;

        _startIdle();
    }

    protected override void _onScriptEvent()
    {
        World.tween.tween(_pos, 0.3f, WMTweener.tweenDict("y", 0, "x", 0), true, "bounceOut");
        World.tween.tween(_pos, 0.5f, WMTweener.tweenDict("y", _originY), false, "easeIn", 0.5f).onComplete(_cycleComplete);
    }

    private void _cycleComplete(params object[] pParams)
    {
        // Sends this script's own trigger id, so only a ScriptTrigger with the same id and repeats
        // set is armed again.
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_reset_script", "id", trigger));
        _startIdle();
    }

    private void _startIdle(params object[] pParms)
    {
        World.tween.tween(_pos, 0.5f, WMTweener.tweenDict("z", _originZ - 1), true, "ease");
        // This call's completion runs _startIdle again, so the sway from z-1 to z+1 loops with no
        // end.
        World.tween.tween(_pos, 1f, WMTweener.tweenDict("z", _originZ + 1), false, "ease").onComplete(_startIdle);
    }
}
