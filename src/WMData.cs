/*
 * Keeps named float, int, bool, string and object values in five separate dictionaries, so one
 * name can hold a value of each type. Every write goes through a set method, which stores the
 * value and then calls the overridable _onSet hook with the key. Get methods first store a default
 * for a missing key, and modify and toggle combine a get with a set. setToData copies another
 * instance's entries in through these setters.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * Class to maintain easy name-based object keys
 * 
 * ex. getInt("missileCounter")
 */

public class WMData
{
	private Dictionary<string, float>	_float;
	private Dictionary<string, int>		_int;
	private Dictionary<string, bool>	_bool;
	private Dictionary<string, string>	_string;
	private Dictionary<string, object>	_object;
	
	public WMData()
	{
		_float	= new Dictionary<string, float>();
		_int	= new Dictionary<string, int>();
		_bool	= new Dictionary<string, bool>();
		_string	= new Dictionary<string, string>();
		_object	= new Dictionary<string, object>();
	}

	/// <summary>
	/// After this, every get, set and accessor call on this instance throws NullReferenceException,
	/// because the dictionaries are gone.
	/// </summary>
	public void dispose()
	{
		_float	= null;
		_int	= null;
		_bool	= null;
		_object	= null;
		_string	= null;
	}
	
	/*
	 * Accessors
	 */
	
	public Dictionary<string, float>	floats
	{
		get{ return _float; }
	}
	
	public Dictionary<string, int>		ints
	{
		get{ return _int; }
	}
	
	public Dictionary<string, bool>		bools
	{
		get{ return _bool; }
	}
	
	public Dictionary<string, string>	strings
	{
		get{ return _string; }
	}
	
	/// <summary>
	/// These accessors return the live dictionaries, so changes made through them skip _onSet.
	/// </summary>
	public Dictionary<string, object>	objects
	{
		get{ return _object; }
	}

	/*
	 * Virtual onSet overwrite defintion
	 */
	
	protected virtual void _onSet(string pId)
	{
	}

	
	/*
	 * Float handlers
	 */
	
	public float getFloat(string pId)
	{
		if(!_float.ContainsKey(pId))
		{
			// A read of a missing key writes it, so _onSet fires and the key stays from then on.
			setFloat(pId, 0);
		}
		return _float[pId];
	}
	
	public float setFloat(string pId, float pFloat)
	{
		_float[pId] = pFloat;
		_onSet(pId);
		return pFloat;		
	}
	
	public float modifyFloat(string pId, float pFloat)
	{
		// For a missing "x", modifyFloat("x", 2.5f) stores 0, then 2.5, calling _onSet twice.
		return setFloat(pId, getFloat(pId) + pFloat);
	}
	
	/*
	 * Int handlers
	 */
	
	public int getInt(string pId)
	{
		if(!_int.ContainsKey(pId))
		{
			setInt(pId, 0);
		}
		return _int[pId];
	}
	
	public int setInt(string pId, int pInt)
	{
		_int[pId] = pInt;
		_onSet(pId);
		return pInt;
	}
	
	public int modifyInt(string pId, int pInt)
	{
		return setInt(pId, getInt(pId) + pInt);
	}
	
	/*
	 * Bool handlers
	 */

	public bool getBool(string pId)
	{
		if(!_bool.ContainsKey(pId))
		{
			setBool(pId, false);
		}
		return _bool[pId];
	}
	
	public bool setBool(string pId, bool pBool)
	{
		_bool[pId] = pBool;
		_onSet(pId);
		return pBool;
	}
	
	public bool toggleBool(string pId)
	{
		return setBool(pId, !getBool(pId));
	}
	
	/*
	 * String handlers
	 */
	
	public string getString(string pId)
	{
		if(!_string.ContainsKey(pId))
		{
			setString(pId, string.Empty);
		}
		return _string[pId];
	}
	
	public string setString(string pId, string pString)
	{
		_string[pId] = pString;
		_onSet(pId);
		return pString;
	}
	
	/*
	 * Object handlers
	 */
	
	public object getObject(string pId)
	{
		if(!_object.ContainsKey(pId))
		{
			setObject(pId, null);
		}
		return _object[pId];
	}
	
	public object setObject(string pId, object pObject)
	{
		_object[pId] = pObject;
		_onSet(pId);
		return pObject;
	}
	
	/*
	 * Data handlers
	 */
	
	public void setToData(WMData pData)
	{
		// Each copied entry fires _onSet; keys held here but absent from pData keep their values.
		foreach(string key in pData.floats.Keys)
		{
			setFloat(key, pData.getFloat(key));
		}
		foreach(string key in pData.ints.Keys)
		{
			setInt(key, pData.getInt(key));
		}
		foreach(string key in pData.bools.Keys)
		{
			setBool(key, pData.getBool(key));
		}
		foreach(string key in pData.strings.Keys)
		{
			setString(key, pData.getString(key));
		}
		foreach(string key in pData.objects.Keys)
		{
			setObject(key, pData.getObject(key));
		}
	}
}
