/*
 * Turns one named Unity input axis into a one-sided on/off signal; WMInput checks isActive on each
 * update to decide whether an axis-bound input is held.
 */
using UnityEngine;

public class AxisTracker
{
    private string _axis;
    private bool _less;

    public AxisTracker(string pAxis, bool pLessThan)
    {
        _axis = pAxis;
        _less = pLessThan;
    }

    public static AxisTracker make(string pAxis, bool pLessThan) { return new AxisTracker(pAxis, pLessThan); }

    public string axis { get { return _axis; } }

    public  bool isActive
    {
        get
        {
            // Zero counts for neither side, so a centred axis is inactive whichever direction is
            // tracked.
            if (_less && Input.GetAxisRaw(_axis) < 0) return true;
            if (!_less && Input.GetAxisRaw(_axis) > 0) return true;
            return false;
        }
    }

    public float getRawData
    {
        get
        {
            return Input.GetAxisRaw(_axis);
        }
    }
}
