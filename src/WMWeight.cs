/*
 * Keeps named sessions of objects with weights and picks one at random, with each object's chance
 * proportional to its weight. Sessions are created on demand, and the default session is used when
 * no id is given.
 */
using UnityEngine;
using System.Collections.Generic;

public class WMWeight
{
    private const string _DEFAULT_SESSION = "def";
    private Dictionary<string, Dictionary<object, float>> _sessions;
	
//================================================
	
public WMWeight()
{
    _sessions = new Dictionary<string, Dictionary<object, float>>();
}

//================================================
public void startNewSession(string pId = _DEFAULT_SESSION)
{
    if (_sessions.ContainsKey(pId))
    {
        _sessions[pId].Clear();     
    }
    else
    {
        _sessions.Add(pId, new Dictionary<object, float>());
    }
}

public void addWeightToSession(object pObject, float pWeight, bool pClearSession = false, string pId = _DEFAULT_SESSION)
{
    if (pClearSession || !_sessions.ContainsKey(pId)) startNewSession(pId);
    // Adding the same object twice to one session throws, because Dictionary.Add rejects duplicate
    // keys.
    _sessions[pId].Add(pObject, pWeight);
}

public int getNumberOfObjectsInSession(string pId = _DEFAULT_SESSION)
{
    if (!_sessions.ContainsKey(pId)) return 0;
    return _sessions[pId].Count;
}

public object getRandomObjectFromSession(string pId = _DEFAULT_SESSION)
{
    if (!_sessions.ContainsKey(pId))
    {
        Debug.Log("[WMWeight](getRandomObjectFromSession) No session named " + pId + " exists! Returning null.");
        return null;
    }
    float tTotal = 0;
    foreach (float f in _sessions[pId].Values)
    {
        tTotal += f;
    }

    // Scales the total by a random fraction, then walks the entries subtracting weights until one
    // exceeds what is left. With weights A=1 and B=3 and a fraction of 0.5, the value is 2; A
    // fails (2 ≥ 1) and leaves 1, so B is returned (1 < 3).
    tTotal *= WMUtils.randomFloat();
    foreach (object o in _sessions[pId].Keys)
    {
        if (tTotal < _sessions[pId][o])
        {
            return o;
        }
        else
        {
            tTotal -= _sessions[pId][o];
        }
    }
    // Reached for an empty session, or when the scaled value is not below the total.
    Debug.Log("[WMWeight](getRandomObjectFromSession) Get object failed! We've got an error somewhere!");
    return null;
}

public void endSession(string pId = _DEFAULT_SESSION)
{
    if (!_sessions.ContainsKey(pId)) return;
    _sessions.Remove(pId);
}
}
