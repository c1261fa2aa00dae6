/*
 * Tracks one mouse or touch contact from begin through moves to end. It keeps the origin, current
 * and previous positions, the per-move delta, and lines for total travel and recent motion. begin
 * resets everything, move and end update positions and test again for a straight swipe, and
 * update, called once per frame by WMInput, moves the start of the recent-motion line on a timer.
 * dispose releases the points and lines, and the pointer must not be used after that.
 */
using UnityEngine;

public class WMPointer
{
    private WMPoint _origin, _last, _delta, _current, _workPoint;
    private WMLine _motionDelta, _line, _deltaLine;
    private INPUT_PHASE _phase;
    private POINTER_SWIPE _swipe;
    private float _timer;
    private bool _resetDeltaLine = true;
    private string _id; private int _index;
    private bool _consumed, _down;
    /// <summary>
    /// Minimum travel along one axis for a swipe; travel on the other axis must stay below it.
    /// </summary>
    private const float _DELTA_ALLOWANCE 		= 30.0f;
    /// <summary>
    /// Seconds between moves of _deltaLine's start to the current position.
    /// </summary>
    private const float _DELTA_TIMEOUT 			= 0.2f;

//=========================================================================================

public WMPointer(string pId, int pIndex)
{
    _origin         = new WMPoint(0,0,0);
    _current        = new WMPoint(0,0,0);
    _last           = new WMPoint(0,0,0);
    _delta          = new WMPoint(0,0,0);
    _workPoint      = new WMPoint(0,0,0);
    _motionDelta    = new WMLine(0,0,0,0);
    _line           = new WMLine(0,0,0,0);
    _deltaLine      = new WMLine(0,0,0,0);
    _timer          = _DELTA_TIMEOUT;
    _id             = pId;
    _index          = pIndex;
    _phase          = INPUT_PHASE.UP;
    _swipe          = POINTER_SWIPE.NONE;
    _consumed       = false;
    _down           = false;
}

public void dispose()
{
    _motionDelta.dispose();
    _motionDelta = null;
    _workPoint.dispose();
    _workPoint = null;

    _origin.dispose();
    _origin = null;
    _current.dispose();
    _current = null;
    _last.dispose();
    _last = null;
    _delta.dispose();
    _delta = null;
    _line.dispose();
    _line = null;
    _deltaLine.dispose();
    _deltaLine = null;
}

    // public accessors
public INPUT_PHASE phase    { get { return _phase; }    }
public WMPoint originPos    { get { return _origin; }   }
public WMPoint currentPos   { get { return _current; }  }
public WMPoint last         { get { return _last; }     }
public WMPoint deltaPos       { get { return _delta; }    }
public WMLine line           { get { return _line; }     }
public POINTER_SWIPE swipe  { get { return _swipe; }    }
public bool consumed
{
    get { return _consumed; }
    set { _consumed = value; }
}

public bool down    { get { return _down; } }
public string id    { get { return _id; } }
public int index 
{
	get{return _index;}
	set{_index = value;}
}
public WMLine motionDelta { get { return _motionDelta; } }

public WMLine deltaLine
{
    get
    {
        // Brings the end up to the current position at most once per update, on the first read
        // after update sets the flag.
        if (!_resetDeltaLine) return _deltaLine;
        _deltaLine.endToPoint(_current);
        _resetDeltaLine = false;
        return _deltaLine;
    }
}

public WMPoint viewportAtZ(float pZ)
{
    return _workPoint.toVector3(ConstantsApp.worldAtScreenPoint(_current.x, _current.y, pZ));
}

//=========================================================================================

public void begin(float pX, float pY)
{
    _origin.to(pX, pY, 0);
    _current.toPoint(_origin);
    _last.toPoint(_origin);
    _delta.to(0, 0, 0);
    _line.to(_origin, _current);
    _deltaLine.to(_origin, _current);
    _motionDelta.to(_origin, _current);
    // Each begin clears the consumed flag, so consuming only suppresses swipes for the current
    // contact.
    _consumed = false;
    _down = true;
    _phase = INPUT_PHASE.DOWN;
    _swipe         = POINTER_SWIPE.NONE;
}

public void move(float pX, float pY)
{
    _updateInfo(pX, pY);
    _phase = INPUT_PHASE.MOVE;
    _testSwipe();
    _line.endToPoint(_current);
}

public void end(float pX, float pY)
{
    _down = false;
    _phase = INPUT_PHASE.UP;
    _updateInfo(pX, pY);
    _testSwipe();
    _line.endToPoint(_current);
}

//=========================================================================================

private void _testSwipe()
{
    if (!_consumed)
    {
        // The offset is origin minus current, so its sign is the reverse of the motion. Origin
        // (100,100) and current (50,110) give (50,-10): |x| is at least 30 and |y| is under 30, so
        // the swipe is LEFT. When both axes reach 30 the move counts as diagonal and yields NONE.
        _workPoint.to(_origin.x - _current.x, _origin.y - _current.y, 0);
        if (Mathf.Abs(_workPoint.x) >= _DELTA_ALLOWANCE && Mathf.Abs(_workPoint.y) < _DELTA_ALLOWANCE)
        {
            if (_workPoint.x > 0) _swipe = POINTER_SWIPE.LEFT;
            else _swipe = POINTER_SWIPE.RIGHT;
        }
        else if (Mathf.Abs(_workPoint.y) >= _DELTA_ALLOWANCE && Mathf.Abs(_workPoint.x) < _DELTA_ALLOWANCE)
        {
            // Positive y means current.y shrank, which is upward on screen under WMInput's flipped
            // Y.
            if (_workPoint.y > 0) _swipe = POINTER_SWIPE.UP;
            else _swipe = POINTER_SWIPE.DOWN;
        }
        else
        {
            _swipe = POINTER_SWIPE.NONE;
        }
    }
    else
    {
        _swipe = POINTER_SWIPE.NONE;
    }
}

private void _updateInfo(float pX, float pY)
{
    // last must copy current before current is overwritten, because delta is current minus last.
    _last.toPoint(_current);
    _current.to(pX, pY, 0);
    _delta.toPoint(_current);
    _delta.subtractPoint(_last);
    // Moves only the end, so the start that update re-anchors is kept.
    _deltaLine.endToPoint(_current);
    _motionDelta.to(_motionDelta.p1, _current);
}

public void update(float dt)
{
    _resetDeltaLine = true; // redraw next time deltaLine is accessed
    // With the 0.2 s timeout, _deltaLine's start jumps to the current position about five times a
    // second, so the line covers only recent motion.
    _timer -= dt;
    if (_timer < 0)
    {
        _timer = _DELTA_TIMEOUT;
        _deltaLine.originToPoint(_current);
    }
}
}
