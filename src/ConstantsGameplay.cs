/*
 * Static lookup tables for gameplay. They map XML ids, scene names and enum values to enums,
 * display names, sprite ids, prefab path strings and runtime Types. They also fetch definition
 * records from dictionaries stored as objects under string keys in RalnoTec.instance. Paths are
 * built by concatenation: a base folder, an optional world or HD subfolder, then an asset name.
 * The only mutable state is the element spacing, which stays at its default until
 * calculateElementDistance runs. Most converters log an unknown input and return a fallback value
 * instead of throwing, but the Enum.Parse converters and the dictionary lookups can throw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using Debug=UnityEngine.Debug;

/// <summary>
/// Every member is static, so the class is used without an instance. The only field that changes
/// after load is _elementDistance.
/// </summary>
public class ConstantsGameplay
{
	#region Constant vars

	/// <summary>
	/// The score we send when a collision fails
	/// </summary>
	public const float			SENT_COLLISION_FAIL				= -99999f;
	/// <summary>
	/// The value sent to speed displays to constantly update data
	/// </summary>
	public const int			SENT_LANE_NO_LOCK				= -999;
	
	/// <summary>
	/// The largest size a tile can be
	/// </summary>
	public const float			TILE_SIZE						= 18f;
	
	/// <summary>
	/// The max value of a stat
	/// </summary>
	public const int			MAX_STAT						= 6;
	
	/// <summary>
	/// The one weapon we use at the moment
	/// </summary>
	public const WEAPON_TYPE	ONLY_WEAPON						= WEAPON_TYPE.SHIELD;
	
	/// <summary>
	/// The amount of races we have in a cup
	/// </summary>
	public const int			NUMBER_CUP_RACES				= 6;
	
	#endregion

	#region Dynamic constants
	
	/// <summary>
	/// Starts at TILE_SIZE (18) so reads before calculateElementDistance still get a usable
	/// spacing, though not the ratio-based one.
	/// </summary>
	private static float _elementDistance = TILE_SIZE;
	/// <summary>
	/// Read-only view of the backing field. Only calculateElementDistance writes it.
	/// </summary>
	public  static float  elementDistance
	{
		get
		{
			return _elementDistance;
		}
	}
	/// <summary>
	/// Sets the spacing from ConstantsApp.RATIO. Above 1.5 it is 18 * 5 = 90, and otherwise 18 * 3
	/// = 54. A ratio of exactly 1.5 takes the else branch and gives 54. It must be called again if
	/// RATIO can change, because the value is cached rather than recomputed on read.
	/// </summary>
	public static void calculateElementDistance()
	{
		if(ConstantsApp.RATIO > 1.5)	{	_elementDistance = TILE_SIZE * 5f;	}
		else							{	_elementDistance = TILE_SIZE * 3f;	}
	}

	// Find out win star values
	public static int getBronzeCupGoal()
	{
		// The integer product is formed before dividing by the double 3d. With 6 races: 6 * 2 =
		// 12, 12 / 3.0 = 4.0, and Floor gives 4. Floor only matters when the product isn't a
		// multiple of 3. For example, 7 races give 14 / 3.0 = 4.67, which floors to 4.
		return (int)(System.Math.Floor(NUMBER_CUP_RACES * 2 / 3d));
	}
		
	/// <summary>
	/// Adds one full race count to the bronze value: 6 + 4 = 10.
	/// </summary>
	public static int getSilverCupGoal()
	{
		return (int)(NUMBER_CUP_RACES + (System.Math.Floor(NUMBER_CUP_RACES * 2 / 3d)));
	}
		
	/// <summary>
	/// Adds two race counts to the bronze value: 12 + 4 = 16. The three tiers are spaced exactly
	/// NUMBER_CUP_RACES apart.
	/// </summary>
	public static int getGoldCupGoal()
	{
		return (int)((NUMBER_CUP_RACES * 2) + (System.Math.Floor(NUMBER_CUP_RACES * 2 / 3d)));
	}
		
	/// <summary>
	/// Three per race with no floor term: 6 * 3 = 18. The thresholds therefore run 4, 10, 16, 18
	/// for a six-race cup.
	/// </summary>
	public static int getPerfectCupGoal()
	{
		return (NUMBER_CUP_RACES * 3);
	}
	
	#endregion
	
	#region Property
	
	/// <summary>
	/// Only the six exact strings id_world_1 to id_world_6 are recognised, and matching is
	/// case-sensitive. Any other value, including a null or empty string, is logged and falls back
	/// to PHINEAS_AND_FERB. A caller therefore cannot tell a bad id from world 1 by the result
	/// alone.
	/// </summary>
	public static PROPERTY xmlStringToProperty(string pProperty)
	{
		switch(pProperty)
		{
		case	"id_world_1":					return PROPERTY.PHINEAS_AND_FERB;
		case	"id_world_2":					return PROPERTY.GRAVITY_FALLS;
		case	"id_world_3":					return PROPERTY.LAB_RATS;
		case	"id_world_4":					return PROPERTY.KICKIN_IT;
		case	"id_world_5":					return PROPERTY.MIGHTY_MED;
		case	"id_world_6":					return PROPERTY.SW_LOTHAL;
		// A C# string switch sends null here rather than throwing, and the concatenation in the
		// log line accepts null.
		default:
			Debug.Log("[ConstantsGameplay](xmlStringToProperty) Unrecognized string \"" + pProperty + "\"");
			return PROPERTY.PHINEAS_AND_FERB;
		}
	}
	

	/// <summary>
	/// Using this to convert a scene name into the world XMLString ID. Both challenge and
	/// world Scene names are converted since we need to know the world data regardless of
	/// the track.
	/// </summary>
	/// <returns> The string version of the world ID. </returns>
	public static string sceneToXmlString(string pScene)
	{
		// Each race scene and its "_challenge" twin map to the same world id, so challenge tracks
		// reuse world data. The same scene names are listed again in playMusicFromQueuedWorld, so
		// a new world scene needs adding in both places.
		switch(pScene)
		{
		case	"danville":						return "id_world_1";
		case	"danville_challenge":			return "id_world_1";
		case	"gravity_falls":				return "id_world_2";
		case	"gravity_falls_challenge":		return "id_world_2";
		case	"lab_rats":						return "id_world_3";
		case	"lab_rats_challenge":			return "id_world_3";
		case	"kickin_it":					return "id_world_4";
		case	"kickin_it_challenge":			return "id_world_4";
		case	"mighty_med":					return "id_world_5";
		case	"mighty_med_challenge":			return "id_world_5";
		case	"lothal":						return "id_world_6";
		case	"lothal_challenge":				return "id_world_6";
		// The empty string returned here is not a world id. If it is passed on to
		// xmlStringToProperty, it is logged again and becomes PHINEAS_AND_FERB.
		default:
			Debug.LogError("[ConstantsGameplay](sceneToXmlString) Unrecognized string \"" + pScene + "\"");
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns the sprite of the end game tower (Place where you complete a cup).
	/// Again using this seemingly redundant prefix
	/// </summary>
	/// <returns>Sprite ID Asset</returns>
	public static string getOutsideSpriteFromProperty( PROPERTY pType )
	{
		// The prefix is always present. A PROPERTY value outside the six cases returns the bare
		// "backdrops_". The suffixes are matched asset names, not scene names, and case matters:
		// KICKIN_IT gives "backdrops_Kickin_It".
		string id = "backdrops_";
		switch(pType)
		{
		case	PROPERTY.GRAVITY_FALLS:			id += "gravity_falls";			break;
		case	PROPERTY.PHINEAS_AND_FERB:		id += "dansville";				break;	
		case	PROPERTY.LAB_RATS:				id += "lab_rats";				break;
		case	PROPERTY.KICKIN_IT:				id += "Kickin_It";				break;
		case	PROPERTY.MIGHTY_MED:			id += "mighty_med";				break;
		case	PROPERTY.SW_LOTHAL:				id += "sw_lothal";				break;
		}
		return id;
	}
	
	public static string getXDSpriteFromProperty( PROPERTY pType )
	{
		// Same pattern as the backdrop ids but with its own short codes. GRAVITY_FALLS gives
		// "XD_garage_gf" and MIGHTY_MED gives "XD_garage_mm". An unlisted property leaves
		// "XD_garage_".
		string id = "XD_garage_";
		switch(pType)
		{
		case	PROPERTY.GRAVITY_FALLS:			id += "gf";						break;
		case	PROPERTY.PHINEAS_AND_FERB:		id += "phineas";				break;	
		case	PROPERTY.LAB_RATS:				id += "labrats";				break;
		case	PROPERTY.KICKIN_IT:				id += "kickinit";				break;
		case	PROPERTY.MIGHTY_MED:			id += "mm";						break;
		case	PROPERTY.SW_LOTHAL:				id += "sw_lothal";				break;	
		}
		return id;
	}
	
	#endregion
	
	#region World
	
	public static WorldDefData getDataForWorldId(string pId)
	{
		// The store holds the dictionary as a plain object, so the as-cast gives null if the key
		// holds something else. ContainsKey would then throw. A null pId also throws from
		// ContainsKey.
		Dictionary<string, WorldDefData> worldData 	= RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
		// Returns null for an unknown id rather than throwing, so callers must null-check.
		if(worldData.ContainsKey(pId))	{	return worldData[pId];	}
		return null;
	}
	
	#endregion
	
	#region Track

	/// <summary>
	/// The world digit in each id has no effect here. Only the prefix and trailing number select
	/// the label: race _1 is Race, race _2 is Elimination, and challenge _1 to _6 alternate between
	/// a base and an Xtreem variant. Unmatched strings return "None" without logging.
	/// </summary>
	public static string xmlStringToName(string pString)
	{
		switch(pString)
		{
		case	"id_race_1_1":					return "Race";
		case	"id_race_2_1":					return "Race";
		case	"id_race_3_1":					return "Race";
		case	"id_race_4_1":					return "Race";
		case	"id_race_5_1":					return "Race";
		case	"id_race_6_1":					return "Race";
		case	"id_race_1_2":					return "Elimination";
		case	"id_race_2_2":					return "Elimination";
		case	"id_race_3_2":					return "Elimination";
		case	"id_race_4_2":					return "Elimination";
		case	"id_race_5_2":					return "Elimination";
		case	"id_race_6_2":					return "Elimination";
		case	"id_challenge_1_1":				return "Coin Challenge";
		case	"id_challenge_2_1":				return "Coin Challenge";
		case	"id_challenge_3_1":				return "Coin Challenge";
		case	"id_challenge_4_1":				return "Coin Challenge";
		case	"id_challenge_5_1":				return "Coin Challenge";
		case	"id_challenge_6_1":				return "Coin Challenge";
		case	"id_challenge_1_2":				return "Xtreem Coin Challenge";
		case	"id_challenge_2_2":				return "Xtreem Coin Challenge";
		case	"id_challenge_3_2":				return "Xtreem Coin Challenge";
		case	"id_challenge_4_2":				return "Xtreem Coin Challenge";
		case	"id_challenge_5_2":				return "Xtreem Coin Challenge";
		case	"id_challenge_6_2":				return "Xtreem Coin Challenge";
		case	"id_challenge_1_3":				return "Boost Challenge";
		case	"id_challenge_2_3":				return "Boost Challenge";
		case	"id_challenge_3_3":				return "Boost Challenge";
		case	"id_challenge_4_3":				return "Boost Challenge";
		case	"id_challenge_5_3":				return "Boost Challenge";
		case	"id_challenge_6_3":				return "Boost Challenge";
		case	"id_challenge_1_4":				return "Xtreem Boost Challenge";
		case	"id_challenge_2_4":				return "Xtreem Boost Challenge";
		case	"id_challenge_3_4":				return "Xtreem Boost Challenge";
		case	"id_challenge_4_4":				return "Xtreem Boost Challenge";
		case	"id_challenge_5_4":				return "Xtreem Boost Challenge";
		case	"id_challenge_6_4":				return "Xtreem Boost Challenge";
		case	"id_challenge_1_5":				return "Missile Challenge";
		case	"id_challenge_2_5":				return "Missile Challenge";
		case	"id_challenge_3_5":				return "Missile Challenge";
		case	"id_challenge_4_5":				return "Missile Challenge";
		case	"id_challenge_5_5":				return "Missile Challenge";
		case	"id_challenge_6_5":				return "Missile Challenge";
		case	"id_challenge_1_6":				return "Xtreem Missile Challenge";
		case	"id_challenge_2_6":				return "Xtreem Missile Challenge";
		case	"id_challenge_3_6":				return "Xtreem Missile Challenge";
		case	"id_challenge_4_6":				return "Xtreem Missile Challenge";
		case	"id_challenge_5_6":				return "Xtreem Missile Challenge";
		case	"id_challenge_6_6":				return "Xtreem Missile Challenge";
		default:								return "None";	
		}
	}
	
	/// <summary>
	/// The token "time" maps to BOOST, not to a timer type. Unknown tokens are logged and treated
	/// as a plain RACE.
	/// </summary>
	public static RACE_TYPE xmlStringToRaceType(string pType)
	{
		switch( pType )
		{
		case	"race":							return RACE_TYPE.RACE;
		case	"elim":							return RACE_TYPE.ELIM;
		case	"coin":							return RACE_TYPE.COIN_COLLECT;
		case	"time":							return RACE_TYPE.BOOST;
		case	"missile":						return RACE_TYPE.MISSILE;
		case	"exhib":						return RACE_TYPE.EXHIBITION_SPLASH;
		case	"tutorial":						return RACE_TYPE.TUTORIAL;
		default:
			Debug.Log("[ConstantsGameplay](xmlStringToRaceType) Unrecognized string \"" + pType + "\"");
			return RACE_TYPE.RACE;
		}
	}
	
	public static int getChallengeLevelWithId(string pId)
	{
		// Splits on underscores and parses only the last segment. For example, "id_challenge_3_4"
		// gives "4", which is even, so the result is 2. "id_challenge_3_5" gives 5, which is odd,
		// so the result is 1. This matches xmlStringToName, where even-numbered challenges are the
		// Xtreem ones. An id with no underscore parses the whole string. A non-numeric last
		// segment makes int.Parse throw, and a null id throws at Split.
		string[] quickStringArray	= pId.Split('_');
		int parse					= int.Parse(quickStringArray[quickStringArray.Length - 1]);
		if(parse%2==0)	{	return 2;	}
		return 1;
	}
	
	public static TrackDefData getDataForTrackId(string pId)
	{
		// Linear search over every world. Within each world, races are checked before challenges,
		// and the first matching id wins. Dictionary enumeration order is not specified, so which
		// world wins is not fixed if two worlds share an id. Cost grows with the total number of
		// tracks.
		Dictionary<string, WorldDefData> worldData 	= RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
		foreach(string worldKey in worldData.Keys)
		{
			var d = worldData[worldKey];
			// Compares track.id with string equality, which is case-sensitive.
			foreach(TrackDefData track in d.races.Values)		{	if(track.id == pId)	{ return track;	}	}
			foreach(TrackDefData track in d.challenges.Values)	{	if(track.id == pId)	{ return track;	}	}
		}
		return null;
	}

	/// <summary>
	/// Given a cup race ID, return it's track data defined in the cup data set.
	/// </summary>
	public static TrackDefData getDataForCupTrackId(string pId)
	{
		// TryGetValue writes the default (null) on a miss, so an unknown cup race id returns null.
		TrackDefData track 		= null;
		// Reads a separate CupDefData object rather than the world dictionary, so a cup race id is
		// resolved against cupData.cups only.
		CupDefData cupData 		= RalnoTec.instance.getObject("object_cup") as CupDefData;
		cupData.cups.TryGetValue (pId, out track);

		return track;
	}
	
	public static string getAssetForTileType(TILE_TYPE pType, PROPERTY pProp)
	{
		// Builds "Prefabs/Track/", then a world folder, then "TrackPiece" plus a suffix.
		// PHINEAS_AND_FERB has no folder. For example, (STRAIGHT, PHINEAS_AND_FERB) gives
		// "Prefabs/Track/TrackPieceStraight" and (FINISH, LAB_RATS) gives
		// "Prefabs/Track/lr/TrackPieceFinish". Tile types other than the two listed end in a bare
		// "TrackPiece".
		string asset 	= "Prefabs/Track/";
		switch(pProp)
		{
		case	PROPERTY.GRAVITY_FALLS:			asset += "gf/";				break;
		case	PROPERTY.KICKIN_IT:				asset += "ki/";				break;
		case	PROPERTY.LAB_RATS:				asset += "lr/";				break;
		case	PROPERTY.MIGHTY_MED:			asset += "mm/";				break;
		case	PROPERTY.SW_LOTHAL:				asset += "swl/";			break;
		}

		asset += "TrackPiece";
		switch(pType)
		{
		case	TILE_TYPE.STRAIGHT:				asset += "Straight";		break;
		case	TILE_TYPE.FINISH:				asset += "Finish";			break;
		}
		return asset;
	}

	public static TILE_TYPE stringToTileType(string pType)
	{
		// Enum.Parse is case-sensitive here and expects the member name, such as "STRAIGHT". It
		// also accepts a numeric string. It throws ArgumentException on an unknown name and
		// ArgumentNullException on null, unlike the logging converters in this class.
		return (TILE_TYPE)Enum.Parse(typeof(TILE_TYPE), pType);
	}
	
	#endregion
	
	#region Game element
	
	public static string getAssetForGameplayElement(GAME_ELEMENT_TYPE pType, PROPERTY pProperty)
	{
		// Three stages follow: a category folder, an optional world folder, then the file name.
		// For example, (FINISH, MIGHTY_MED) gives "Prefabs/Elements/elements/mm/ElementFinish".
		string asset						= "Prefabs/Elements/";
	
		// Create a more specific directory based on element type
		switch(pType)
		{
		case	GAME_ELEMENT_TYPE.BOOST_PAD:
		case	GAME_ELEMENT_TYPE.RAMP:
		case	GAME_ELEMENT_TYPE.RAMP_1:
		case	GAME_ELEMENT_TYPE.RAMP_LARGE:
		case	GAME_ELEMENT_TYPE.TRAMPOLINE:
		case	GAME_ELEMENT_TYPE.BOX:
		case	GAME_ELEMENT_TYPE.BOX_1:
		case	GAME_ELEMENT_TYPE.BOX_2:
		case	GAME_ELEMENT_TYPE.BOX_STACK:
		case	GAME_ELEMENT_TYPE.BARREL:
		case	GAME_ELEMENT_TYPE.FINISH:
		case	GAME_ELEMENT_TYPE.ARROW:
			asset							+= "elements/";
			break;
		case	GAME_ELEMENT_TYPE.CONE:
		case	GAME_ELEMENT_TYPE.FENCE:
		case	GAME_ELEMENT_TYPE.SLICK:
		case	GAME_ELEMENT_TYPE.SPIKE:
		case	GAME_ELEMENT_TYPE.TAPE:
		case	GAME_ELEMENT_TYPE.ROCK:
		case	GAME_ELEMENT_TYPE.TOTEM:
			asset							+= "obstacles/";
			break;
		// Every pickup type lands in "pickups/", and no world adds a subfolder for any of them, so
		// pickups share one prefab set across worlds.
		case	GAME_ELEMENT_TYPE.COIN:
		case	GAME_ELEMENT_TYPE.BOX_ROCKET:
		case	GAME_ELEMENT_TYPE.BOX_BOOST:
		case	GAME_ELEMENT_TYPE.BOX_BANANA:
		case	GAME_ELEMENT_TYPE.BOX_BOOT:
		case	GAME_ELEMENT_TYPE.BOX_SHIELD:
			asset							+= "pickups/";
			break;
		}
		// Create a directory that represents the world/property
		switch(pProperty)
		{
		// With no world folder, every Phineas and Ferb element resolves to the shared prefab for
		// its category.
		case PROPERTY.PHINEAS_AND_FERB:
			// PF doesn't have any sub level classes right now
			break;
		// Only the listed types get a world subfolder. Other types in this world fall back to the
		// shared prefab. For example, (RAMP, GRAVITY_FALLS) gives
		// "Prefabs/Elements/elements/gf/ElementRamp", while (BARREL, GRAVITY_FALLS) gives
		// "Prefabs/Elements/elements/ElementBarrel".
		case PROPERTY.GRAVITY_FALLS:
			switch(pType)
			{
			case	GAME_ELEMENT_TYPE.RAMP:
			case	GAME_ELEMENT_TYPE.TRAMPOLINE:
			case	GAME_ELEMENT_TYPE.CONE:
			case	GAME_ELEMENT_TYPE.FENCE:
			case	GAME_ELEMENT_TYPE.SLICK:
			case	GAME_ELEMENT_TYPE.SPIKE:
				asset						+= "gf/";
				break;
			}
			break;
		case PROPERTY.LAB_RATS:
			switch(pType)
			{
			case	GAME_ELEMENT_TYPE.BARREL:
			case	GAME_ELEMENT_TYPE.CONE:
			case	GAME_ELEMENT_TYPE.FENCE:
			case	GAME_ELEMENT_TYPE.SLICK:
			case	GAME_ELEMENT_TYPE.TAPE:	
			case	GAME_ELEMENT_TYPE.RAMP:
				asset						+= "lr/";	
				break;
			}
			break;
		case PROPERTY.KICKIN_IT:
			switch(pType)
			{
			case	GAME_ELEMENT_TYPE.BARREL:
			case	GAME_ELEMENT_TYPE.FENCE:
			case	GAME_ELEMENT_TYPE.SPIKE:
			case	GAME_ELEMENT_TYPE.TAPE:
			case	GAME_ELEMENT_TYPE.ROCK:
			case	GAME_ELEMENT_TYPE.RAMP:
				asset						+= "ki/";
				break;
			}
			break;
		case PROPERTY.MIGHTY_MED:
			switch(pType)
			{
			case	GAME_ELEMENT_TYPE.BARREL:
			case	GAME_ELEMENT_TYPE.CONE:
			case	GAME_ELEMENT_TYPE.FENCE:
			case	GAME_ELEMENT_TYPE.SLICK:		
			case	GAME_ELEMENT_TYPE.RAMP:
			case	GAME_ELEMENT_TYPE.FINISH:
				asset						+= "mm/";
				break;
			}
			break;
		// Lothal is the only world that gives RAMP_1, RAMP_LARGE, BOX_1 and BOX_2 their own
		// folder.
		case PROPERTY.SW_LOTHAL:
			switch(pType)
			{
			case	GAME_ELEMENT_TYPE.RAMP:
			case	GAME_ELEMENT_TYPE.RAMP_1:
			case	GAME_ELEMENT_TYPE.RAMP_LARGE:
			case	GAME_ELEMENT_TYPE.BOX_1:
			case	GAME_ELEMENT_TYPE.BOX_2:
			case	GAME_ELEMENT_TYPE.SLICK:
			case	GAME_ELEMENT_TYPE.ROCK:		
				asset						+= "swl/";
				break;
			}
			break;
		}
		
		// The file name is appended last, so it must not repeat a folder segment. A type with no
		// case here returns a path that ends at the folder.
		switch(pType)
		{
		case	GAME_ELEMENT_TYPE.BOOST_PAD:			asset	+= "ElementBoost";					break;	
		case	GAME_ELEMENT_TYPE.BOX:					asset	+= "ElementBox";					break;
		case	GAME_ELEMENT_TYPE.BOX_1:				asset	+= "ElementBox1";					break;
		case	GAME_ELEMENT_TYPE.BOX_2:				asset	+= "ElementBox2";					break;
		case	GAME_ELEMENT_TYPE.BOX_STACK:			asset	+= "ElementBoxStack";				break;
		case	GAME_ELEMENT_TYPE.RAMP:					asset	+= "ElementRamp";					break;
		case	GAME_ELEMENT_TYPE.RAMP_1:				asset	+= "ElementRamp1";					break;
		case	GAME_ELEMENT_TYPE.RAMP_LARGE:			asset	+= "ElementRampLarge";				break;	
		case	GAME_ELEMENT_TYPE.TRAMPOLINE:			asset	+= "ElementTrampoline";				break;
		case	GAME_ELEMENT_TYPE.BARREL:				asset	+= "ElementBarrel";					break;
		case	GAME_ELEMENT_TYPE.CONE:					asset	+= "ElementObstacleCone";			break;
		case	GAME_ELEMENT_TYPE.BOX_BOOST:			asset	+= "PickupBoxBoost";				break;
		case	GAME_ELEMENT_TYPE.BOX_BOOT:				asset	+= "PickupBoxBoot";					break;
		case	GAME_ELEMENT_TYPE.BOX_BANANA:			asset	+= "PickupBoxBanana";				break;
		case	GAME_ELEMENT_TYPE.BOX_ROCKET:			asset	+= "PickupBoxRocket";				break;
		case	GAME_ELEMENT_TYPE.BOX_SHIELD:			asset	+= "PickupBoxShield";				break;
		case	GAME_ELEMENT_TYPE.FENCE:				asset	+= "ElementObstacleFence";			break;
		case	GAME_ELEMENT_TYPE.SLICK:				asset	+= "ElementObstacleSlick";			break;
		case	GAME_ELEMENT_TYPE.SPIKE:				asset	+= "ElementObstacleSpike";			break;
		case	GAME_ELEMENT_TYPE.TAPE:					asset	+= "ElementObstacleTape";			break;
		case	GAME_ELEMENT_TYPE.ROCK:					asset	+= "ElementObstacleRock";			break;
		case	GAME_ELEMENT_TYPE.TOTEM:				asset	+= "ElementObstacleTotem";			break;
		case	GAME_ELEMENT_TYPE.COIN:					asset	+= "ElementCoin";					break;
		// MISSILE_TARGET falls in no category and no world list. It replaces the whole path by
		// plain assignment, discarding everything built so far. The result is the same string
		// getAssetFromWeaponType returns for BOTTLE_ROCKET.
		case	GAME_ELEMENT_TYPE.MISSILE_TARGET:		asset	= "Prefabs/Weapons/WeaponBottleRocket";	break;
		case	GAME_ELEMENT_TYPE.FINISH:				asset	+= "ElementFinish";					break;
		case	GAME_ELEMENT_TYPE.ARROW:				asset	+= "ElementArrow";					break;
		}
		return asset;
	}
	
	public static GAME_ELEMENT_TYPE stringToGameplayElement(string pType)
	{
		// Same Enum.Parse rules as stringToTileType: the exact member name, and an exception on
		// unknown or null input.
		return (GAME_ELEMENT_TYPE)Enum.Parse(typeof(GAME_ELEMENT_TYPE), pType);
	}
	
	/// <summary>
	/// Returns false for the seven listed types in any world, and also for FENCE in GRAVITY_FALLS
	/// only. Every other pairing, including types added to the enum later, returns true.
	/// </summary>
	public static bool doPoolElementType(GAME_ELEMENT_TYPE pType, PROPERTY pProperty)
	{
		switch(pType)
		{
		case	GAME_ELEMENT_TYPE.BOX:
		case 	GAME_ELEMENT_TYPE.BOX_STACK:
		case	GAME_ELEMENT_TYPE.BARREL:
		case	GAME_ELEMENT_TYPE.CONE:
		case 	GAME_ELEMENT_TYPE.ROCK:
		case	GAME_ELEMENT_TYPE.TOTEM:
		case	GAME_ELEMENT_TYPE.MISSILE_TARGET:	return false;
		}

		switch(pProperty)
		{
		case	PROPERTY.GRAVITY_FALLS:
			switch(pType)
			{
			case	GAME_ELEMENT_TYPE.FENCE:		return false;
			}
			break;
		}
		
		return true;
	}
	
	/// <summary>
	/// Given an element asset from a Track Tile, return the element type
	/// </summary>
	public static Type getElementType(GAME_ELEMENT_TYPE pType)
	{	
		// Several enum values share one class. All three ramps map to GameElementRamp, all four
		// box shapes to GameElementBox, and the five BOX_* pickups to GameElementPickupBox.
		// MISSILE_TARGET, FINISH and ARROW map to the base GameElement. An unhandled value is
		// logged and gets GameElementCoin.
		switch(pType)
		{
		case	GAME_ELEMENT_TYPE.BOOST_PAD:			return typeof(GameElementBoostPad);
		case 	GAME_ELEMENT_TYPE.RAMP:					return typeof(GameElementRamp);
		case 	GAME_ELEMENT_TYPE.RAMP_1:				return typeof(GameElementRamp);
		case 	GAME_ELEMENT_TYPE.RAMP_LARGE:			return typeof(GameElementRamp);
		case 	GAME_ELEMENT_TYPE.TRAMPOLINE:			return typeof(GameElementTrampoline);
		case 	GAME_ELEMENT_TYPE.BOX:					return typeof(GameElementBox);
		case 	GAME_ELEMENT_TYPE.BOX_1:				return typeof(GameElementBox);
		case 	GAME_ELEMENT_TYPE.BOX_2:				return typeof(GameElementBox);
		case 	GAME_ELEMENT_TYPE.BOX_STACK:			return typeof(GameElementBox);
		case 	GAME_ELEMENT_TYPE.BARREL:				return typeof(GameElementBarrel);
		case 	GAME_ELEMENT_TYPE.CONE:					return typeof(GameElementCone);
		case 	GAME_ELEMENT_TYPE.FENCE:				return typeof(GameElementFence);
		case 	GAME_ELEMENT_TYPE.SLICK:				return typeof(GameElementSlick);
		case	GAME_ELEMENT_TYPE.SPIKE:				return typeof(GameElementSpike);
		case 	GAME_ELEMENT_TYPE.TAPE:					return typeof(GameElementTape);
		case	GAME_ELEMENT_TYPE.ROCK:					return typeof(GameElementRock);
		case	GAME_ELEMENT_TYPE.TOTEM:				return typeof(GameElementTotem);
		case 	GAME_ELEMENT_TYPE.COIN:					return typeof(GameElementCoin);
		case 	GAME_ELEMENT_TYPE.BOX_BOOST:			return typeof(GameElementPickupBox);
		case 	GAME_ELEMENT_TYPE.BOX_BOOT:				return typeof(GameElementPickupBox);
		case 	GAME_ELEMENT_TYPE.BOX_BANANA:			return typeof(GameElementPickupBox);
		case 	GAME_ELEMENT_TYPE.BOX_ROCKET:			return typeof(GameElementPickupBox);
		case 	GAME_ELEMENT_TYPE.BOX_SHIELD:			return typeof(GameElementPickupBox);
		case	GAME_ELEMENT_TYPE.MISSILE_TARGET:		return typeof(GameElement);
		case	GAME_ELEMENT_TYPE.FINISH:				return typeof(GameElement);
		case	GAME_ELEMENT_TYPE.ARROW:				return typeof(GameElement);
		default:
			Debug.Log("[ConstantsGameplay](getElementType) Unhandled type \"" + pType.ToString() + "\"");
			return typeof(GameElementCoin);	
		}
	}

	#endregion
	
	#region Player

	public static string getAssetForPlayer(PLAYER_TYPE pType, CAR_TYPE pCarType)
	{
		// When WMUtils.isStandardDevice returns false, "HD/" is inserted before the file name.
		// Only EZRA and STORM_TROOPER read pCarType, adding "SB" when it is BIKE. For example,
		// (PLAYER_EZRA, BIKE) gives "Prefabs/Players/PlayerEzraSB" on a standard device and
		// "Prefabs/Players/HD/PlayerEzraSB" otherwise. An unlisted player yields only the folder
		// path.
		string asset 	= "Prefabs/Players/";
		if(!WMUtils.isStandardDevice()) { asset += "HD/"; }
		switch(pType)
		{
		case	PLAYER_TYPE.PLAYER_AGENT_P:			asset	+= "PlayerAgentP";					break;	
		case	PLAYER_TYPE.PLAYER_SUMO:			asset	+= "PlayerSumo";					break;
		case	PLAYER_TYPE.PLAYER_PHINEAS:			asset	+= "PlayerPhineas";					break;
		case	PLAYER_TYPE.PLAYER_RANDY:			asset	+= "PlayerRandy";					break;
		case	PLAYER_TYPE.PLAYER_WADDLES:			asset	+= "PlayerWaddles";					break;
		case	PLAYER_TYPE.PLAYER_WANDER:			asset	+= "PlayerWander";					break;
		case	PLAYER_TYPE.PLAYER_DIPPER:			asset	+= "PlayerDipper";					break;
		case	PLAYER_TYPE.PLAYER_HATER:			asset	+= "PlayerLordHater";				break;
		case	PLAYER_TYPE.PLAYER_SHARK:			asset	+= "PlayerShark";					break;
		case	PLAYER_TYPE.PLAYER_STEVE:			asset	+= "PlayerSteve";					break;
		case	PLAYER_TYPE.PLAYER_EZRA:			asset	+= "PlayerEzra";		
			// The suffix check sits inside the EZRA case before its break, so it runs only after
			// "PlayerEzra" has been appended.
			if(pCarType == CAR_TYPE.BIKE) {	asset += "SB"; }																		break;
		case	PLAYER_TYPE.PLAYER_CHOPPER:			asset	+= "PlayerChopper";				break;
		case	PLAYER_TYPE.PLAYER_STORM_TROOPER:	asset	+= "PlayerStormTrooper";		
			if(pCarType == CAR_TYPE.BIKE) {	asset += "SB"; }																		break;
		}
		return asset;
	}
	
	public static PLAYER_TYPE stringToPlayerType(string pType)
	{
		// Takes the enum member name, such as "PLAYER_SUMO", not the "id_character_" ids handled
		// by xmlStringToPlayerType. Unknown or null input throws.
		return (PLAYER_TYPE)Enum.Parse(typeof(PLAYER_TYPE), pType);
	}
	
	/// <summary>
	/// Unknown ids are logged and become PLAYER_AGENT_P. The same id set appears in
	/// xmlStringToPlayerIcon, so a new character needs both switches plus getAssetForPlayer and
	/// getNameFromPlayerType.
	/// </summary>
	public static PLAYER_TYPE xmlStringToPlayerType(string pId)
	{
		switch( pId )
		{
		case	"id_character_sumo":				return PLAYER_TYPE.PLAYER_SUMO;
		case	"id_character_agent_p":				return PLAYER_TYPE.PLAYER_AGENT_P;
		case	"id_character_phineas":				return PLAYER_TYPE.PLAYER_PHINEAS;
		case	"id_character_randy_cunningham":	return PLAYER_TYPE.PLAYER_RANDY;
		case	"id_character_wander":				return PLAYER_TYPE.PLAYER_WANDER;
		case	"id_character_waddles":				return PLAYER_TYPE.PLAYER_WADDLES;
		case	"id_character_lord_hater":			return PLAYER_TYPE.PLAYER_HATER;
		case	"id_character_shark":				return PLAYER_TYPE.PLAYER_SHARK;
		case	"id_character_dipper":				return PLAYER_TYPE.PLAYER_DIPPER;	
		case	"id_character_steve":				return PLAYER_TYPE.PLAYER_STEVE;
		case	"id_character_ezra":				return PLAYER_TYPE.PLAYER_EZRA;
		case	"id_character_chopper":				return PLAYER_TYPE.PLAYER_CHOPPER;
		case	"id_character_st":					return PLAYER_TYPE.PLAYER_STORM_TROOPER;	// Not bikes, player selects the bike mount for this guy
		default:
			Debug.Log("[ConstantsGameplay](xmlStringToPlayerType) Unrecognized string \"" + pId + "\"");
			return PLAYER_TYPE.PLAYER_AGENT_P;
		}
	}

	/// <summary>
	/// Returns a string to be used when shown in the garage name slot
	/// </summary>
	/// <param name="pType">P type.</param>
	public static string getNameFromPlayerType( PLAYER_TYPE pType )
	{
		// Starts empty and is appended to at most once, so an unlisted type returns an empty
		// string with no log.
		string name = string.Empty;
		switch(pType)
		{
		case	PLAYER_TYPE.PLAYER_AGENT_P:			name	+= "Agent P";					break;	
		case	PLAYER_TYPE.PLAYER_SUMO:			name	+= "Sumo";						break;
		case	PLAYER_TYPE.PLAYER_PHINEAS:			name	+= "Phineas";					break;
		case	PLAYER_TYPE.PLAYER_RANDY:			name	+= "Randy Cunningham";			break;
		case	PLAYER_TYPE.PLAYER_WADDLES:			name	+= "Waddles";					break;
		case	PLAYER_TYPE.PLAYER_WANDER:			name	+= "Wander";					break;
		case	PLAYER_TYPE.PLAYER_DIPPER:			name	+= "Dipper";					break;
		case	PLAYER_TYPE.PLAYER_HATER:			name	+= "Lord Hater";				break;
		case	PLAYER_TYPE.PLAYER_SHARK:			name	+= "Nervious Shark";			break;
		case	PLAYER_TYPE.PLAYER_STEVE:			name	+= "Steve the Llama";			break;
		case	PLAYER_TYPE.PLAYER_EZRA:			name	+= "Ezra";						break;
		case	PLAYER_TYPE.PLAYER_CHOPPER:			name	+= "Chopper";					break;
		case	PLAYER_TYPE.PLAYER_STORM_TROOPER:	name	+= "Storm Trooper";				break;
		}
		return name;
	}
	
	/// <summary>
	/// Keyed by the same XML ids as xmlStringToPlayerType but returns short icon names. Unknown ids
	/// are logged and return an empty string.
	/// </summary>
	public static string xmlStringToPlayerIcon(string pId)
	{
		switch(pId)
		{
		case	"id_character_sumo":				return "Sumo";	
		case	"id_character_agent_p":				return "AgentP";
		case	"id_character_phineas":				return "Phineas";
		case	"id_character_randy_cunningham":	return "Randy";
		case	"id_character_wander":				return "Wander";
		case	"id_character_waddles":				return "Waddles";
		case	"id_character_lord_hater":			return "Hater";
		case	"id_character_shark":				return "Shark";
		case	"id_character_dipper":				return "Dipper";		
		case	"id_character_steve":				return "Steve";
		case	"id_character_ezra":				return "Ezra";
		case	"id_character_chopper":				return "Chopper";
		case	"id_character_st":					return "StormTrooper";
		default:
			Debug.Log("[ConstantsGameplay](xmlStringToPlayerIcon) Unrecognized string \"" + pId + "\"");
			return string.Empty;
		}
	}
	
	public static CharacterDefData getDataForCharacterId(string pId)
	{
		// Same cast-then-lookup pattern as getDataForWorldId, against "object_char_dict". It
		// returns null for an unknown id.
		Dictionary<string, CharacterDefData> playerData 	= RalnoTec.instance.getObject("object_char_dict") as Dictionary<string, CharacterDefData>;
		if(playerData.ContainsKey(pId))	{	return playerData[pId];	}
		return null;
	}
	
	public static CharacterDefData getDataForSelectedPlayer()
	{
		Dictionary<string, CharacterDefData> playerData 	= RalnoTec.instance.getObject("object_char_dict") as Dictionary<string, CharacterDefData>;
		// The selected character id comes from DataCloud under "string_pref_char". A stored id
		// missing from the dictionary returns null rather than a default character.
		string                               playerId       = DataCloud.instance.getString("string_pref_char");
		if(playerData.ContainsKey(playerId))	{	return playerData[playerId];	}
		return null;
	}
	
	#endregion
	
	#region Car

	public static string getAssetForCar(CAR_TYPE pType)
	{
		string asset 	= "Prefabs/Cars/";
		// Same HD rule as player prefabs. Cars have no world folder, and an unlisted car yields
		// only the folder path.
		if(!WMUtils.isStandardDevice()) { asset += "HD/"; }
		switch(pType)
		{
		case	CAR_TYPE.HUMVEE_MIGHTY_MED:			asset	+= "CarMightyMed";				break;	
		case	CAR_TYPE.ROLLER_PHINEAS:			asset	+= "CarRollerCoaster";			break;
		case	CAR_TYPE.BUS_NINJA:					asset	+= "CarNinjaBus";				break;
		case	CAR_TYPE.GOLF_CART:					asset	+= "CarGolfCart";				break;
		case	CAR_TYPE.KICKIN_IT:					asset	+= "CarKickinIt";				break;
		case	CAR_TYPE.LAB_RATS:					asset	+= "CarLabRats";				break;
		case	CAR_TYPE.SYLVIA:					asset	+= "CarSylvia";					break;
		case	CAR_TYPE.TANK:						asset	+= "CarTank";					break;
		case	CAR_TYPE.BIKE:						asset	+= "CarBike";					break;
		}
		return asset;
	}
	
	public static CAR_TYPE stringToCarType(string pType)
	{
		// Takes the member name, such as "TANK". Unknown or null input throws.
		return (CAR_TYPE)Enum.Parse(typeof(CAR_TYPE), pType);
	}
	
	/// <summary>
	/// Inverse of carTypeToXmlString for the nine listed pairs, so a round trip returns the same
	/// value. Unknown ids are logged and become HUMVEE_MIGHTY_MED.
	/// </summary>
	public static CAR_TYPE xmlStringToCarType(string pString)
	{
		switch(pString)
		{
		case "id_car_mighty_med_humvee":				return CAR_TYPE.HUMVEE_MIGHTY_MED;
		case "id_car_pf_roller_coaster":				return CAR_TYPE.ROLLER_PHINEAS;
		case "id_car_rocket_powered_bus":				return CAR_TYPE.BUS_NINJA;
		case "id_car_golf_cart":						return CAR_TYPE.GOLF_CART;
		case "id_car_kickin_it":						return CAR_TYPE.KICKIN_IT;
		case "id_car_lab_rats":							return CAR_TYPE.LAB_RATS;
		case "id_car_sylvia":							return CAR_TYPE.SYLVIA;
		case "id_car_tank":								return CAR_TYPE.TANK;
		case "id_car_bike":								return CAR_TYPE.BIKE;
		default:
			Debug.Log("[ConstantsGameplay](xmlStringToCarType) Unrecognized string \"" + pString + "\"");
			return CAR_TYPE.HUMVEE_MIGHTY_MED;
		}
	}
	
	/// <summary>
	/// An unlisted CAR_TYPE is logged and returns an empty string. Feeding that back into
	/// xmlStringToCarType would give HUMVEE_MIGHTY_MED.
	/// </summary>
	public static string carTypeToXmlString(CAR_TYPE pType)
	{
		switch(pType)
		{
		case CAR_TYPE.HUMVEE_MIGHTY_MED:			return "id_car_mighty_med_humvee";
		case CAR_TYPE.ROLLER_PHINEAS:				return "id_car_pf_roller_coaster";
		case CAR_TYPE.BUS_NINJA:					return "id_car_rocket_powered_bus";
		case CAR_TYPE.GOLF_CART:					return "id_car_golf_cart";
		case CAR_TYPE.KICKIN_IT:					return "id_car_kickin_it";
		case CAR_TYPE.LAB_RATS:						return "id_car_lab_rats";
		case CAR_TYPE.SYLVIA:						return "id_car_sylvia";
		case CAR_TYPE.TANK:							return "id_car_tank";
		case CAR_TYPE.BIKE:							return "id_car_bike";
		default:
			Debug.Log("[ConstantsGameplay](carTypeToXmlString) Unrecognized type \"" + pType + "\"");
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Icon names don't always match prefab names. For example, "id_car_bike" gives "SpeederBike"
	/// here but "CarBike" in getAssetForCar.
	/// </summary>
	public static string xmlStringToCarIcon(string pId)
	{
		switch(pId)
		{
		case "id_car_mighty_med_humvee":			return "MightyMed";
		case "id_car_pf_roller_coaster":			return "RollerCoaster";
		case "id_car_rocket_powered_bus":			return "NinjaBus";		
		case "id_car_golf_cart":					return "GolfCart";
		case "id_car_kickin_it":					return "KickinIt";
		case "id_car_lab_rats":						return "LabRats";
		case "id_car_sylvia":						return "Sylvia";
		case "id_car_tank":							return "Tank";
		case "id_car_bike":							return "SpeederBike";
		default:
			Debug.Log("[ConstantsGameplay](xmlStringToCarIcon) Unrecognized type \"" + pId + "\"");
			return string.Empty;
		}
	}
	
	public static CarDefData getDataForCarId(string pId)
	{
		// Same cast-then-lookup pattern against "object_car_dict". It returns null for an unknown
		// id.
		Dictionary<string, CarDefData> carData 				= RalnoTec.instance.getObject("object_car_dict") as Dictionary<string, CarDefData>;
		if(carData.ContainsKey(pId))	{	return carData[pId];	}
		return null;
	}
	
	public static CarDefData getDataForSelectedCar()
	{
		Dictionary<string, CarDefData> carData 	= RalnoTec.instance.getObject("object_car_dict") as Dictionary<string, CarDefData>;
		// The selected car id is read from DataCloud under "string_pref_car". An id missing from
		// the dictionary returns null.
		string                         carId    = DataCloud.instance.getString("string_pref_car");
		if(carData.ContainsKey(carId))	{	return carData[carId];	}
		return null;
	}
	
	#endregion
	
	#region Perks
	
	/// <summary>
	/// Ids 1 to 12 cycle ACCELERATION, BOOST, SPEED, JUMP through tiers 1 to 3. Id n gives stat
	/// (n-1)%4 at tier (n-1)/4+1. For example, id_perk_7 gives 6%4 = 2, which is SPEED, at tier
	/// 6/4+1 = 2, so SPEED_2. Ids 13 to 17 are single item perks. Unknown strings give NONE, the
	/// same as id_perk_0.
	/// </summary>
	public static PERK_TYPE xmlStringToPerkType(string pType)
	{
		switch(pType)
		{
		case "id_perk_0":		return PERK_TYPE.NONE;
		case "id_perk_1":		return PERK_TYPE.ACCELERATION_1;
		case "id_perk_2":		return PERK_TYPE.BOOST_1;
		case "id_perk_3":		return PERK_TYPE.SPEED_1;
		case "id_perk_4":		return PERK_TYPE.JUMP_1;		
		case "id_perk_5":		return PERK_TYPE.ACCELERATION_2;
		case "id_perk_6":		return PERK_TYPE.BOOST_2;
		case "id_perk_7":		return PERK_TYPE.SPEED_2;
		case "id_perk_8":		return PERK_TYPE.JUMP_2;
		case "id_perk_9":		return PERK_TYPE.ACCELERATION_3;
		case "id_perk_10":		return PERK_TYPE.BOOST_3;
		case "id_perk_11":		return PERK_TYPE.SPEED_3;
		case "id_perk_12":		return PERK_TYPE.JUMP_3;
		case "id_perk_13":		return PERK_TYPE.ROCKET;
		case "id_perk_14":		return PERK_TYPE.NITRO;
		case "id_perk_15":		return PERK_TYPE.BOOT;
		case "id_perk_16":		return PERK_TYPE.SHIELD;
		case "id_perk_17":		return PERK_TYPE.BANANA;
		default:
			Debug.Log("[ConstantsGameplay](xmlStringToPerkType) Unrecognized string \"" + pType + "\"");
			return PERK_TYPE.NONE;	
		}
	}
	
	public static PerkDefData getDataForPerkId(string pId)
	{
		Dictionary<string, PerkDefData> perkData 	= RalnoTec.instance.getObject("object_perk_dict") as Dictionary<string, PerkDefData>;
		if(perkData.ContainsKey(pId))	{	return perkData[pId];	}
		return null;
	}

	public static PerkDefData getRandomPerkData()
	{
		Dictionary<string, PerkDefData> perkData 	= RalnoTec.instance.getObject("object_perk_dict") as Dictionary<string, PerkDefData>;
		// The upper bound is Count - 1 as a float. With an empty dictionary it is -1, and no valid
		// index exists for ElementAt.
		float max 		= (perkData.Count - 1);
		// Convert.ToInt32 on a float rounds to the nearest integer, with ties to even, rather than
		// truncating.
		int rand 		= Convert.ToInt32(WMUtils.getRandom(0, max, true));
		// ElementAt walks the dictionary in enumeration order to reach the index. The chosen perk
		// is therefore the one at that position, not one looked up by key.
		return perkData.ElementAt(rand).Value;
	}
	
	#endregion

	#region Weapons

	/// <summary>
	/// Unknown strings are logged and also return BOTTLE_ROCKET, so they can't be told apart from
	/// "rocket_bottle" by the result.
	/// </summary>
	public static WEAPON_TYPE getWeaponTypeFromXMLString( string pXMLString )
	{
		switch(pXMLString)
		{
		case "nitro_boost":			return WEAPON_TYPE.NITRO_BOOST;
		case "banana":				return WEAPON_TYPE.BANANA;
		case "the_boot":			return WEAPON_TYPE.THE_BOOT;
		case "rocket_bottle":		return WEAPON_TYPE.BOTTLE_ROCKET;
		case "shield":				return WEAPON_TYPE.SHIELD;
		default:
			Debug.Log("[ConstantsGameplay](getWeaponTypeFromXMLString) Unrecognized string \"" + pXMLString + "\"");
			return WEAPON_TYPE.BOTTLE_ROCKET;
		}
	}

	/// <summary>
	/// Returns the location of the asset to load for our weapons
	/// </summary>
	/// <param name="pType">The WEAPON_TYPE we ware looking for </param>
	public static string getAssetFromWeaponType( WEAPON_TYPE pType )
	{
		// Only BOTTLE_ROCKET, THE_BOOT and BANANA get a file name. NITRO_BOOST and SHIELD log an
		// error and return the bare "Prefabs/Weapons/". ONLY_WEAPON is SHIELD, so passing it here
		// gives that folder path.
		string asset 	= "Prefabs/Weapons/";

		switch( pType )
		{
		case WEAPON_TYPE.BOTTLE_ROCKET:	 asset 	+= "WeaponBottleRocket";	break;
		case WEAPON_TYPE.THE_BOOT:		 asset 	+= "WeaponBoot";			break;
		case WEAPON_TYPE.BANANA:		 asset 	+= "WeaponBanana";			break;
		case WEAPON_TYPE.NITRO_BOOST:
			Debug.LogError("[ConstantsGameplay](getAssetFromWeaponType) WEAPON_TYPE.NITRO_BOOST doesn't have an asset.");
			break;
		case WEAPON_TYPE.SHIELD:
			Debug.LogError("[ConstantsGameplay](getAssetFromWeaponType) WEAPON_TYPE.SHIELD doesn't have an asset.");
			break;
		}
		
		return asset;
	}
	
	/// <summary>
	/// Only the three weapons that have prefabs have classes. Every other value is logged and gets
	/// WeaponBottleRocket.
	/// </summary>
	public static Type getTypeFromWeaponType(WEAPON_TYPE pType)
	{
		switch(pType)
		{
		case	WEAPON_TYPE.BOTTLE_ROCKET:	return typeof(WeaponBottleRocket);
		case	WEAPON_TYPE.THE_BOOT:		return typeof(WeaponTheBoot);
		case	WEAPON_TYPE.BANANA:			return typeof(WeaponBanana);
		default:
			Debug.Log("[ConstantsGameplay](getTypeFromWeaponType) Unhandled type \"" + pType.ToString() + "\"");
			return typeof(WeaponBottleRocket);	
		}
	}
	
	public static string getStringFromWeaponType( WEAPON_TYPE pType )
	{
		// Defaults to "None", so a value outside the five cases returns that label.
		string weapConst = "None";
		switch(pType)
		{
		case WEAPON_TYPE.BOTTLE_ROCKET:	 weapConst 	= "Rocket";		break;
		case WEAPON_TYPE.THE_BOOT:		 weapConst 	= "The Boot";	break;
		case WEAPON_TYPE.BANANA:		 weapConst 	= "Banana";		break;
		case WEAPON_TYPE.NITRO_BOOST:	 weapConst 	= "Nitro Boost";break;
		case WEAPON_TYPE.SHIELD:		 weapConst	= "Shield";		break;
		}
		return weapConst;
	}

	#endregion
	
	/// <summary>
	/// Play music specific to the track/world when a level is loaded (including menu)
	/// </summary>
	public static void playMusicFromQueuedWorld(bool pForcePlay = false)
	{
		// The scene to play for is read from Main.queuedScene. If it is null, the method returns
		// without touching the music.
		string worldAsset 	= Main.queuedScene;
		if(worldAsset != null)
		{
			// Create a switch case for the scenes we need to check against
			Dictionary<string, int> scenesDict = new Dictionary<string, int>(15);
			// The dictionary is rebuilt on every call, with capacity 15 to match its 15 entries.
			// Add throws on a duplicate key, so each scene name may appear only once. The group
			// numbers do not follow world id numbering: kickin_it is 2 and lab_rats is 4 here,
			// while sceneToXmlString gives them id_world_4 and id_world_3.
			scenesDict.Add("danville", 0);
			scenesDict.Add("danville_challenge", 0);
			scenesDict.Add("gravity_falls", 1);
			scenesDict.Add("gravity_falls_challenge", 1);
			scenesDict.Add("kickin_it", 2);
			scenesDict.Add("kickin_it_challenge", 2);
			scenesDict.Add("mighty_med", 3);
			scenesDict.Add("mighty_med_challenge", 3);
			scenesDict.Add("lab_rats", 4);
			scenesDict.Add("lab_rats_challenge", 4);
			scenesDict.Add("lothal", 5);
			scenesDict.Add("lothal_challenge", 5);
			scenesDict.Add("main", 6);
			scenesDict.Add("garage", 6);
			// The empty string, "main" and "garage" all share group 6, the menu track.
			scenesDict.Add(string.Empty, 6);	// Menu
			
			// Play the music that belongs to this scene (this is a lookup dictionary)
			int val;
			// TryGetValue leaves the current music playing for any scene name not in the table,
			// instead of throwing.
			if(scenesDict.TryGetValue(worldAsset, out val))
			{
				// Each group fades in its own music id with the same 0.1f argument. Group 6 covers
				// the menu scenes.
				switch(val)
				{
				case 0: RalnoTec.instance.sound.fadeInMusic("phineasandferb_music", 0.1f);	break;
				case 1: RalnoTec.instance.sound.fadeInMusic("gravityfalls_music", 0.1f);		break;
				case 2: RalnoTec.instance.sound.fadeInMusic("kickinit_music", 0.1f);			break;
				case 3: RalnoTec.instance.sound.fadeInMusic("mightymed_music", 0.1f); 		break;
				case 4: RalnoTec.instance.sound.fadeInMusic("labrats_music", 0.1f);			break;
				case 5: RalnoTec.instance.sound.fadeInMusic("star_wars_music", 0.1f);		break;
				case 6: RalnoTec.instance.sound.fadeInMusic("menu_music", 0.1f);				break;
				}
			}
		}
	}
}
