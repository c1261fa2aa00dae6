using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

/*
 * Generic utility functions
 */

public class WMUtils
{
	
    private static System.Random _random;

	/*
	 * A static method for generating random floats with convenient minimum and maximum bounds in
	 * a (hopefully) even distribution
	 */
	
	public static float randomFloat()
	{
		if(_random == null)
		{
			_random =  new System.Random();
		}
		
		return (float) _random.NextDouble();
	}
	
	public static float getRandom(float pMin, float pMax, bool pWholeNumbersOnly = true)
	{
		float n = randomFloat();
		// Keeps n below 1, so flooring never reaches pMax + 1.
		if(n == 1) n = 0.99f;
		
		// Whole-number mode includes pMax; 1 to 6 gives 1 + floor(n * 6).
		if(pWholeNumbersOnly) return pMin + Mathf.Floor(n * (pMax + 1 - pMin));
		else return pMin + (n * (pMax-pMin));
	}
	
	/*
	 * A static method for generating Dictionaries objects on the fly.
	 * 
	 * USE for placeholder vars
	 */
	
	public static Dictionary<string, object> dictionaryFromStringsandValues(params object[] pParams)
	{
		var dict = new Dictionary<string, object>();

		for( var i = 0; i < pParams.Length; i+=2 ) 
		{
			// A trailing key without a value is dropped, not added.
			if(i<pParams.Length - 1)
			{
				dict.Add(System.Convert.ToString(pParams[i]), pParams[i+1]);
			}
		}
		
		return dict;
	}
	
	/*
	 * A static method for generating Dictionaries objects on the fly.
	 * 
	 * USE for XML Dictionaries
	 */
	
	public static Dictionary<string, string> dictionaryFromStringsandStrings(params object[] pParams)
	{
		var dict = new Dictionary<string, string>();

		
		for( var i = 0; i < pParams.Length; i+=2 ) 
		{
			if(i<pParams.Length - 1)
			{
				dict.Add(System.Convert.ToString(pParams[i]), System.Convert.ToString(pParams[i+1]));
			}
		}
		
		return dict;
	}
	
	public static XmlDocument createXml(string pText)
	{
		XmlDocument d = new XmlDocument();
		// Clearing the resolver stops external entities and DTDs from being fetched while parsing.
		d.XmlResolver = null;
		
		// An empty string returns null instead of letting LoadXml throw.
		if(pText.Length < 1)
		{
			Debug.Log("[WMUtils](createXml) No content in string");
			return null;
		}
		
		d.LoadXml(pText);
		return d;
	}
	
	/*
	 * Rotations around another point
	 */
	
	public static void roatePointInGameSpace(WMPoint pPoint, float pX, float pY, float pZ, float pRot)
	{
		// Game z and x are mapped onto a 2D point before rotating; the result maps back as x, y
		// and z, with pY unchanged.
		pPoint.to(pZ, pX, 0);
		pPoint.rotate(pRot);
		pPoint.to(pPoint.y, pY, pPoint.x);
	}
	
	/*
	 * Angle normalizer
	 */
	
	public static float normalizeAngle(float pAngle)
	{
		while(pAngle < -180) pAngle += 360;
		while(pAngle >  180) pAngle -= 360;
		return pAngle;
	}
	
	/*
	 * Format time in human readable format
	 */
	
	public static string convertFloatToTimeString(float pTime)
	{
		int mins = Mathf.FloorToInt(pTime / 60);
		pTime -= (mins * 60);
		
		int secs = Mathf.FloorToInt(pTime);
		pTime -= secs;
		
		// Hundredths, padded to two digits; 75.25 seconds gives "01:15.25".
		int parts = Mathf.FloorToInt(pTime * 100);
		
		return (mins < 10 ? "0" : string.Empty) + mins + ":" + (secs < 10 ? "0" : string.Empty) + secs + "." + (parts < 10 ? "0" : string.Empty) + parts;
	}

	/*
	 * Mobile Check Functions
	 */
	
	public static bool isAspect4x3()
	{
		return ConstantsApp.ASPECT == ASPECT_RATIO.ASPECT_4X3;
	}
	
	public static bool isAspect3x2()
	{
		return ConstantsApp.ASPECT == ASPECT_RATIO.ASPECT_3X2;
	}
	
	public static bool isAspect16x9()
	{
		return ConstantsApp.ASPECT == ASPECT_RATIO.ASPECT_16X9;
	}
	
	public static bool isIPad()
	{
		return false;
	}
	
	public static bool isStandardDevice()
	{
		return true;
	}

	/*
	 * Hi res, device resize positional function
	 */	
	
	//Vector3
	public static Vector3 rotateAroundPoint(Vector3 pPoint, Vector3 pPivot, Quaternion pAngle)
	{
		// Rotates the offset from the pivot, then adds the pivot back.
		return pAngle * (pPoint - pPivot) + pPivot;
	}
	
	public static void DispatchMonoTween(string pId, string pActivation)
	{
		// Empty id or activation sends no event.
		if(pId == string.Empty || pActivation == string.Empty)
		{
			return;
		}

		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_mono_tween", new object[]{"id", pId, "activation", pActivation}));
	}
	
}
