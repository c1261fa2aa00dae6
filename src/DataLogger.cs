/*
 * Sends game-action events to the DMOAnalytics shared instance and keeps per-type counters for
 * actions. logGameAction fills one static dictionary with the player id, action, type and context,
 * passes it to LogGameAction, then clears it for the next call. The player id comes from
 * PlayerPrefs and is created there on first read. Both static dictionaries are built lazily on
 * first access.
 */
using UnityEngine;
using System.Collections.Generic;

using Disney.DMOAnalytics;

public class GameActionTracker
{
	public string action;
	public Dictionary<string, int> type;
	
	public GameActionTracker( string pAction )
	{
		action = pAction;
		type = new Dictionary<string, int>();
	}
	
	public void addType( string pType )
	{
		// addType("boost") called twice leaves type["boost"] at 2; the first call adds the key
		// with a count of 1, because incrementing a missing key would throw.
		if( type.ContainsKey( pType ) )
		{
			type[pType]++;
		}
		else
		{
			type.Add( pType, 1 );
		}
	}
}

public class DataLogger
{
	private static Dictionary<string, object> __logDictionary = null;

	private static Dictionary<string, object> _logDictionary 
	{
		get
		{
			if( __logDictionary == null )
			{
				__logDictionary = new Dictionary<string, object>();
			}
			return __logDictionary;
		}
	}
	
	private static Dictionary<string, GameActionTracker> __gameActionList;

	private static Dictionary<string, GameActionTracker> _gameActionList 
	{
		get
		{
			if( __gameActionList == null )
			{
				__gameActionList = new Dictionary<string, GameActionTracker>();
			}
			return __gameActionList;
		}
	}
	
	/// <summary>
	/// The player's analytics id: made once and kept in PlayerPrefs, so every event and every run
	/// of the same player carries the same id.
	/// </summary>
	public static string playerId
	{
		get
		{
			if( !PlayerPrefs.HasKey( "string_player_id" ) )
			{
				PlayerPrefs.SetString( "string_player_id", System.Guid.NewGuid().ToString().ToUpper() );
			}
			return PlayerPrefs.GetString( "string_player_id" );
		}
	}
	
	public static void logGameAction( string pAction, string pType, string pContext )
	{
		string playerId = DataLogger.playerId;
		// Add throws on a key that is already present, so the shared dictionary must be empty when
		// this runs. The Clear after the send restores that state for the next call.
		_logDictionary.Add( "player_id", playerId );
		_logDictionary.Add( "action", pAction );
		_logDictionary.Add( "type", pType );
		_logDictionary.Add( "context", pContext );
		
		Disney.DMOAnalytics.DMOAnalytics.SharedAnalytics.LogGameAction( _logDictionary ); 
		
		_logDictionary.Clear();
	}
	
	public static void addGameAction( string pAction, string pType )
	{
	}
	
	public static void flushGameActions()
	{
	}
}
