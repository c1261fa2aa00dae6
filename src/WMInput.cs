/*
 * Merges keyboard keys, Unity axes, code-set virtual flags and the mouse or touch pointers into
 * named inputs, each with a held state and a just-pressed state. Registration builds parallel
 * dictionaries keyed by input name. Each update polls raw keys into shared per-KeyCode flags,
 * sends touches and the mouse through the pointer handlers, and works out each named input's state
 * from those flags with edge detection. It then ticks the pointers and finally drops touches that
 * have ended. Listeners on inputEvent get DOWN/UP for named inputs with a null pointer, and
 * DOWN/MOVE/UP under "input_mouse" with the pointer involved.
 */
using UnityEngine;
using System.Collections.Generic;

public class WMInput
{
    private const string _DEFAULT_POINTER = "def";
    private const string _CONSTANT_TOUCH = "const";
    /// <summary>
    /// Keeps registration order, which is the order in which inputs are polled and their events
    /// fire.
    /// </summary>
    private List<string> _inputs;
    /// <summary>
    /// _inputDown is the held state; _inputFresh is true only in the update where the input went
    /// from up to down.
    /// </summary>
    private Dictionary<string, bool> _inputDown, _inputFresh;
    private Dictionary<string, List<KeyCode>> _keyCodes;
    private Dictionary<string, List<AxisTracker>> _axis;
    private Dictionary<string, List<string>> _virtualCodes;
    /// <summary>
    /// _keyDown is keyed by KeyCode.ToString(), so a key bound to several inputs shares one flag;
    /// _virtualDown is keyed by virtual id.
    /// </summary>
    private Dictionary<string, bool> _keyDown, _virtualDown;
    private WMPointer _pointer;
    /// <summary>
    /// Touch pointers keyed by finger id as a string, plus the "const" entry that mirrors the main
    /// pointer when multi-touch is unavailable.
    /// </summary>
    private Dictionary<string, WMPointer> _touchList;
    private List<string> _touchRemoval;
    private Vector3 _lastMousePosition = new Vector3();
    private bool _multiTouchAvail;
	
//=========================================================================================
    
public WMInput()
{
    // Read once here, so later changes to Input.multiTouchEnabled do not change whether the
    // constant touch is created.
    _multiTouchAvail = Input.multiTouchEnabled;
    // With this on, Unity also reports touches as mouse button 0, so one touch can drive both its
    // finger pointer and the main pointer.
    Input.simulateMouseWithTouches = true;
    inputEvent = null;
    _inputs = new List<string>();
    _inputDown = new Dictionary<string, bool>();
    _inputFresh = new Dictionary<string, bool>();
    _keyCodes = new Dictionary<string, List<KeyCode>>();
    _axis = new Dictionary<string, List<AxisTracker>>();
    _virtualCodes = new Dictionary<string, List<string>>();
    _keyDown = new Dictionary<string, bool>();
    _virtualDown  = new Dictionary<string, bool>();
    _touchList = new Dictionary<string, WMPointer>();
    _touchRemoval = new List<string>(); // the id of touches to be disposed after the loop

    // The pointer input is registered like any other so getAnyInput and getInput can see it, but
    // the update loop only copies the pointer's state to it and pointer events fire from the
    // pointer handlers instead.
    registerInput("input_mouse");

    // The main pointer is never placed in _touchList, so the touch index search ignores it.
    _pointer = new WMPointer(_DEFAULT_POINTER, 0);
}

    // event listener
public event EventInputListener inputEvent;
/// <summary>
/// The pointer argument is set for pointer events and is null for polled named inputs.
/// </summary>
public delegate void EventInputListener(string pInput, INPUT_PHASE pPhase, WMPointer pPointer);

//=========================================================================================

public void update(float dt)
{
    // poll KeyCodes
    foreach (List<KeyCode> tKeys in _keyCodes.Values)
    {
        // Keys are polled before the named inputs below so _isInputDown sees this frame's key
        // edges; a key bound to several inputs is polled once per binding, which only rewrites the
        // same flag.
        foreach (KeyCode k in tKeys)
        {
            if (Input.GetKeyDown(k)) _onKeyDown(k);
            if (Input.GetKeyUp(k)) _onKeyUp(k);
        }
    }

    // poll Touches
    foreach (Touch t in Input.touches)
    {
        // Finger ids become string keys so they share the dictionary with the "def" and "const"
        // ids; Stationary touches produce no call.
        if (t.phase == TouchPhase.Began) _onPointerDown(t.position.x, t.position.y, t.fingerId.ToString());
        if (t.phase == TouchPhase.Moved) _onPointerMove(t.position.x, t.position.y, t.fingerId.ToString());
        // Canceled is handled like Ended, so a cancelled touch still fires UP.
        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) _onPointerUp(t.position.x, t.position.y, t.fingerId.ToString());
    }

    // poll Mouse
    if (Input.GetMouseButtonDown(0))
    {
        // Press and release take precedence, so motion in the same frame as a press or release is
        // not reported as a move; the press position becomes the pointer's origin.
        _onPointerDown(Input.mousePosition.x, Input.mousePosition.y, _DEFAULT_POINTER);
    }
    else if (Input.GetMouseButtonUp(0))
    {
        _onPointerUp(Input.mousePosition.x, Input.mousePosition.y, _DEFAULT_POINTER);
    }
    else 
    {
        // check to see if the mouse moved instead of regular polling
        if (_lastMousePosition != Input.mousePosition) _onPointerMove(Input.mousePosition.x, Input.mousePosition.y, _DEFAULT_POINTER);
    }
    // Stored every frame whether or not the button is held, so hovering also fires MOVE while the
    // pointer is not down.
    _lastMousePosition = Input.mousePosition;

    // poll inputs
    foreach (string s in _inputs)
    {
        // Registered through registerInput, but its events come from the pointer handlers, not
        // from this polling; only its flags follow the pointer.
        if (s == "input_mouse")
        {
            // Rising edge taken from the main pointer: the first update after it goes down gives
            // true, and the next gives false.
            _inputFresh[s] = _pointer.down && !_inputDown[s];
            _inputDown[s] = _pointer.down;
            continue;
        }
        // Cleared on every update so a fresh flag lasts a single update.
        _inputFresh[s] = false;

        // An event fires only on a change, so holding a key gives one DOWN and later one UP, never
        // repeats.
        if (_inputDown[s])
        {
            if (!_isInputDown(s))
            {
                _inputDown[s] = false;
                _fireEvent(s, INPUT_PHASE.UP);
            }
        }
        else
        {
            if (_isInputDown(s))
            {
                _inputDown[s] = true;
                _inputFresh[s] = true;
                _fireEvent(s, INPUT_PHASE.DOWN);
            }
        }
    }

    // update main pointer
    _pointer.update(dt);

    // update touch list
    foreach (WMPointer p in _touchList.Values)
    {
        // Ended touches, including ones that ended earlier in this same update, are only collected
        // here, because removing from _touchList inside this foreach would throw.
        if (p.phase == INPUT_PHASE.UP)
        {
            _touchRemoval.Add(p.id);
        }
        else
        {
            p.update(dt);
        }
    }

    // remove WMPointers safely
    while (_touchRemoval.Count > 0)
    {
        // Dispose runs before Remove because the key is needed to reach the pointer; entries are
        // taken from the end so RemoveAt never shifts the list.
        _touchList[_touchRemoval[_touchRemoval.Count - 1]].dispose();
        _touchList.Remove(_touchRemoval[_touchRemoval.Count - 1]);
        _touchRemoval.RemoveAt(_touchRemoval.Count - 1);
    }
}

//=========================================================================================

private void _fireEvent(string pId, INPUT_PHASE pPhase, WMPointer pPointer = null)
{
    if (inputEvent != null) inputEvent(pId, pPhase, pPointer);
}

    // accessors
public WMPointer pointer { get { return _pointer; } }
/// <summary>
/// Returns the live dictionary, so callers see entries appear and vanish as touches begin and end
/// inside update.
/// </summary>
public Dictionary<string, WMPointer> multiTouch { get { return _touchList; } }
public bool multiTouchAvailable { get { return _multiTouchAvail; } }

    // registration
public void registerInput(string pInput, params KeyCode[] pKeys)
{
    // Registering an existing name again keeps its earlier bindings and appends the new ones.
    _initInput(pInput);
        // store key codes
    foreach (KeyCode k in pKeys)
    {
        _keyCodes[pInput].Add(k);
            // track if key not already being tracked
        if (!_keyDown.ContainsKey(k.ToString())) _keyDown.Add(k.ToString(), false);
    }
}

public void registerInputAxis(string pInput, params AxisTracker[] pAxis)
{
    _initInput(pInput);
        // store axis trackers
    foreach (AxisTracker a in pAxis)
    {
        _axis[pInput].Add(a);
    }
}

public void registerInputVirtual(string pInput, params string[] pVirtual)
{
    _initInput(pInput);
    foreach (string s in pVirtual)
    {
        _virtualCodes[pInput].Add(s);
        // Every virtual id starts released; registering an id already in use resets it to up.
        setVirtual(s, false);
    }
}

private void _initInput(string pInput)
{
    // All five per-input collections are created together, so a name present in _inputDown has all
    // the others.
    if (_inputDown.ContainsKey(pInput)) return;
    _inputs.Add(pInput);
    _inputDown.Add(pInput, false);
    _inputFresh.Add(pInput, false);
    _keyCodes.Add(pInput, new List<KeyCode>());
    _virtualCodes.Add(pInput, new List<string>());
    _axis.Add(pInput, new List<AxisTracker>());
}

    // accessors
public bool getAnyInput() 
{
    // Includes "input_mouse", so a held main pointer counts as any input.
    foreach (bool j in _inputDown.Values)
    {
        if (j) return true;
    }
    return false;
}
/// <summary>
/// An unregistered name throws KeyNotFoundException, and getInputFresh does the same.
/// </summary>
public bool getInput(string pKey) { return _inputDown[pKey]; }
public bool getInputFresh(string pKey) { return _inputFresh[pKey]; }

    // key events
private void _onKeyDown(KeyCode pKey)
{
    _keyDown[pKey.ToString()] = true;
}

private void _onKeyUp(KeyCode pKey)
{
    _keyDown[pKey.ToString()] = false;
}

    // virtual events
public void onVirtualDown(string pId)
{
    // Unknown ids are ignored here, unlike setVirtual, which creates them; getVirtual throws for
    // an id never set.
    if (_virtualDown.ContainsKey(pId)) _virtualDown[pId] = true;
}
public void onVirtualUp(string pId)
{
    if (_virtualDown.ContainsKey(pId)) _virtualDown[pId] = false;
}

public void setVirtual(string pVirtual, bool pDown)
{
    _virtualDown[pVirtual] = pDown;
}
public bool getVirtual(string pVirtual) { return _virtualDown[pVirtual]; }

/// <summary>
/// True as soon as any bound key, axis tracker or virtual flag is active, checked in that order; an
/// input with no bindings is never down.
/// </summary>
private bool _isInputDown(string pInput)
{
        // check KeyCodes
    foreach (KeyCode j in _keyCodes[pInput])
    {
        if (_keyDown[j.ToString()]) return true;
    }
        // check AxisTrackers
    foreach (AxisTracker a in _axis[pInput])
    {
        if (a.isActive) return true;
    }
        // check Virtual Input
    foreach (string s in _virtualCodes[pInput])
    {
        if (_virtualDown[s]) return true;
    }
    return false;
}

    // pointer events (and touches)
private int _searchIndex;
/// <summary>
/// Scratch state for the free-index search in _onPointerDown.
/// </summary>
private bool _searchFound;
	private void _onPointerDown(float pX, float pY, string pId)
	{
		// Flips Y against ConstantsApp.STAGE_HEIGHT so it is measured from the top; with a height
		// of 768, a raw y of 700 becomes 68. The move and up handlers flip the same way.
		pY = ConstantsApp.STAGE_HEIGHT - pY;
		WMPointer tPointer = null;
		
	    if (pId == _DEFAULT_POINTER)
		{
	        tPointer = _pointer;
	    }
	    else
		{
			// find available index
			_searchIndex = 0;
			_searchFound = false;
			// Finds the smallest index that no tracked touch uses: each hit bumps the candidate
			// and rescans from the start. With indices 0 and 2 in use, 0 is taken and 1 is free,
			// so the result is 1.
			do{
				_searchFound = true;
				foreach (WMPointer p in _touchList.Values)
				{
					if(_searchIndex == p.index)
					{
						_searchIndex++;
						_searchFound = false;
						break;
					}
				}
			}while(!_searchFound);
			
	        tPointer = new WMPointer(pId, _searchIndex);
	        // A repeated finger id replaces the old pointer rather than throwing on Add.
	        if (_touchList.ContainsKey(tPointer.id))
			{
				_touchList[tPointer.id] = tPointer;
			}
			else
			{
	        	_touchList.Add(tPointer.id, tPointer);
	        }
	    }
		
            // fire event
	    tPointer.begin(pX, pY);
	    // Fires for the main pointer too, so every begin reaches listeners under "input_mouse" and
	    // they tell pointers apart by the pointer argument.
	    _fireEvent("input_mouse", INPUT_PHASE.DOWN, tPointer);
	    tPointer = null; // release from memory
	
        // Without multi-touch, every press recreates the "const" entry at the main pointer's
        // current position, replacing any earlier one; it also takes index 0.
        if (!_multiTouchAvail)
		{
            // add a constant touch that tracks the _pointer (primary point)
            tPointer = new WMPointer(_CONSTANT_TOUCH, 0);
            tPointer.begin(_pointer.currentPos.x, _pointer.currentPos.y);
            if (!_touchList.ContainsKey(_CONSTANT_TOUCH)){
                _touchList.Add(_CONSTANT_TOUCH, tPointer);
            }else{
                _touchList[_CONSTANT_TOUCH] = tPointer;
            }
            tPointer = null; // release from memory
        }
	}
	
	private void _onPointerMove(float pX, float pY, string pId)
	{
		pY = ConstantsApp.STAGE_HEIGHT - pY;
		WMPointer tPointer = null;
	    if (pId == _DEFAULT_POINTER)
		{
	        tPointer = _pointer;
	    }
	    else
		{
	        // Needs an earlier Began for this finger; an id missing from _touchList throws
	        // KeyNotFoundException.
	        tPointer = _touchList[pId];
	    }
	
	    tPointer.move(pX, pY);
	    _fireEvent("input_mouse", INPUT_PHASE.MOVE, tPointer);
	    tPointer = null; // release from memory
	
        // update constant touch
        if (!_multiTouchAvail && _touchList.ContainsKey(_CONSTANT_TOUCH))
		{
            // Follows the main pointer, not the touch that moved.
            _touchList[_CONSTANT_TOUCH].move(_pointer.currentPos.x, _pointer.currentPos.y);
        }
	}
	
	private void _onPointerUp(float pX, float pY, string pId)
	{
		pY = ConstantsApp.STAGE_HEIGHT - pY;
		WMPointer tPointer = null;
	    if (pId == _DEFAULT_POINTER)
	    {
	        tPointer = _pointer;
	    }
	    else
		{
	        tPointer = _touchList[pId];
	    }
	
	    // The pointer stays in _touchList with phase UP until the removal pass at the end of
	    // update.
	    tPointer.end(pX, pY);
	    _fireEvent("input_mouse", INPUT_PHASE.UP, tPointer);
	    tPointer = null; // release from memory
	
        // update constant touch
        if (!_multiTouchAvail && _touchList.ContainsKey(_CONSTANT_TOUCH))
		{
            _touchList[_CONSTANT_TOUCH].end(_pointer.currentPos.x, _pointer.currentPos.y);
        }
	}
}
