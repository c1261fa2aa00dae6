/*
 * Reads four base stat values, four current stat values and a list of extras from a dictionary.
 * Every key is optional; a missing one leaves its float at 0 and the list null. Values go through
 * Convert.ToSingle, so boxed numbers and numeric strings both work, and a value it can't convert
 * throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsData
{
	private float				_speed;
	private float				_acceleration;
	private float				_jump;
	private float				_boost;
	private List<string>		_extras;
	
	private float				_baseSpeed;
	private float				_baseAcceleration;
	private float				_baseJump;
	private float				_baseBoost;
	
	public StatsData (Dictionary<string, object> pDict)
	{
		if (pDict.ContainsKey("base_speed"))
		{
			_baseSpeed					= System.Convert.ToSingle(pDict["base_speed"]);
		}
		if (pDict.ContainsKey("base_acceleration"))
		{
			_baseAcceleration			= System.Convert.ToSingle(pDict["base_acceleration"]);
		}
		if (pDict.ContainsKey("base_jump"))
		{
			_baseJump					= System.Convert.ToSingle(pDict["base_jump"]);
		}
		if (pDict.ContainsKey("base_boost"))
		{
			_baseBoost					= System.Convert.ToSingle(pDict["base_boost"]);
		}
		if (pDict.ContainsKey("speed"))
		{
			_speed						= System.Convert.ToSingle(pDict["speed"]);
		}
		if (pDict.ContainsKey("acceleration"))
		{
			_acceleration				= System.Convert.ToSingle(pDict["acceleration"]);
		}
		if (pDict.ContainsKey("jump"))
		{
			_jump						= System.Convert.ToSingle(pDict["jump"]);
		}
		if (pDict.ContainsKey("boost"))
		{
			_boost						= System.Convert.ToSingle(pDict["boost"]);
		}
		
		if (pDict.ContainsKey("extras"))
		{
			// The as cast yields null rather than throwing when the stored object isn't a
			// List<string>, such as a List<object>.
			_extras						= pDict["extras"] as List<string>;
		}
	}
	
	public void dispose ()
	{
		// Only the list reference is dropped; the float values stay readable.
		_extras 			= null;
	}

	public float baseSpeed
	{
		get {return _baseSpeed;}
	}
	
	public float baseAcceleration
	{
		get {return _baseAcceleration;}
	}
	
	public float baseJump
	{
		get {return _baseJump;}
	}
	
	public float baseBoost
	{
		get {return _baseBoost;}
	}
		
	public float speed
	{
		get {return _speed;}
	}
	
	public float acceleration
	{
		get {return _acceleration;}
	}
	
	public float jump
	{
		get {return _jump;}
	}
	
	public float boost
	{
		get {return _boost;}
	}
	
	public List<string> extras
	{
		get{return _extras;}
	}
}
