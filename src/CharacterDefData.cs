/*
 * Lockable racer definition with a name. Its analytic logs a racer purchase and, once every
 * character in the shared object_char_dict is unlocked, also sends a timing event.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class CharacterDefData : LockableDefData
{
	private string _name;
	
	public CharacterDefData(string pId, string pName, bool pLocked):base(pId, pLocked)
	{
		_name = pName;
	}
	public string name
	{
		get{return _name;}
	}
	
	public override void logDMOAnalytic()
	{
		DataLogger.logGameAction("purchase racer", _name, "item unlocked");
		
		Dictionary<string, CharacterDefData> charDict = (Dictionary<string, CharacterDefData> )RalnoTec.instance.getObject("object_char_dict");
		Dictionary<string, CharacterDefData>.ValueCollection vals = charDict.Values;
		
		bool hasUnlockedAllCharacters = true;
		foreach(CharacterDefData d in vals)
		{
			if(d.locked)
			{
				hasUnlockedAllCharacters = false;
				break;
			}
		}
		
		if(hasUnlockedAllCharacters)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			string playerId = DataLogger.playerId;
			d.Add("player_id", playerId);
			d.Add("location", "Racer Select Screen");
			// Elapsed time is this session's seconds truncated to int plus the stored
			// int_time_played: 125.7 s now and 3000 stored gives 3125.
			d.Add("elapsed_time", (int)Time.realtimeSinceStartup + DataCloud.instance.getInt("int_time_played"));
			
			Disney.DMOAnalytics.DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("timing", d);
		}
	}
}
