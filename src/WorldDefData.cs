/*
 * Lockable world definition with a name, a data root and three track groups for races, challenges
 * and exhibition. The constructor also merges all three groups into one tracks dictionary that
 * holds the same TrackDefData instances, so changes through either view are shared.
 */
using System.Collections.Generic;
using LitJson;

public class WorldDefData : LockableDefData
{
	private string _name;
	private string _dataRoot;
	private Dictionary<string, TrackDefData> _exhib;
	private Dictionary<string, TrackDefData> _tracks;	
	private Dictionary<string, TrackDefData> _races;	
	private Dictionary<string, TrackDefData> _challenges;	
	
	public WorldDefData(string pId, string pName, string pDataRoot, Dictionary<string, TrackDefData> pRaces, Dictionary<string, TrackDefData> pChallenges, Dictionary<string, TrackDefData> pExhib,  bool pLocked):base(pId, pLocked)
	{
		_id = pId;
		_name = pName;
		_dataRoot = pDataRoot;
		_races = pRaces;
		_challenges = pChallenges;
		_locked = pLocked;
		_exhib = pExhib;
		
		// Keys must be unique across all three groups, since Dictionary.Add throws
		// ArgumentException on a duplicate, and each group must be non-null.
		_tracks = new Dictionary<string, TrackDefData>();
		
		foreach(string key in _races.Keys)
		{
			_tracks.Add(key, _races[key]);
		}
		
		foreach(string key in _challenges.Keys)
		{
			_tracks.Add(key, _challenges[key]);
		}
		foreach(string key in _exhib.Keys)
		{
			_tracks.Add(key, _exhib[key]);
		}
	}
	public string name
	{
		get{return _name;}
	}
	public string dataRoot
	{
		get{return _dataRoot;}
	}
	public Dictionary<string, TrackDefData> tracks
	{
		get{return _tracks;}
	}
	public Dictionary<string, TrackDefData> races
	{
		get{return _races;}
	}	
	public Dictionary<string, TrackDefData> challenges
	{
		get{return _challenges;}
	}
	public Dictionary<string, TrackDefData> exhib
	{
		get{return _exhib;}
	}
}
