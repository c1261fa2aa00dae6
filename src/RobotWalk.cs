/*
 * Starts a single walk when its trigger fires: it copies the local position into a WMPoint and
 * tweens x to -30 over 10 seconds with linear easing. Update copies the point into localPosition
 * on every frame.
 */
using UnityEngine;

public class RobotWalk : Script
{

    private WMPoint _pos;
    private Transform _transform;

    void Update()
    {
        if (_pos != null)
        {
            _transform.localPosition = _pos.vector3;
        }
    }

    protected override void _onScriptEvent()
    {
        // Once _pos exists the walk has started, so any later firing of the trigger is ignored.
        if(_pos != null)
        {
            return;
        }
        
        _pos = new WMPoint(0, 0, 0);

        _transform = transform;

        _pos.toVector3(_transform.localPosition);



        World.tween.tween(_pos, 10, WMTweener.tweenDict("x", -30), true, "linear");

    }
}
