/*
 * Reads the game's definition XML for worlds, tracks, the cup, characters, cars and perks into
 * dictionaries and default-id strings held in the RalnoTec registry. It then overlays the player's
 * save XML onto those definitions and into DataCloud values, attaches unlock requirements and
 * works out car and perk stats. The save document is registered as "object_save_xml" by
 * initializePreferences or reset. loadInformationalXmls must run before loadPlayerPreferences,
 * because the second reads the dictionaries and default strings the first registers. Saving only
 * raises an "event_save" event, so this class writes no file itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Every member that does work is static and shares its state through the RalnoTec registry and
/// DataCloud, so the instance constructor sets up nothing.
/// </summary>
public class DataManager
{
	private static Dictionary<string, int> _requirementsDict;

	public DataManager()
	{
	}

	private static void _parseUnlockRequirements()
	{
		// The root element must have "worlds", "characters", "cars" and "perks" children. If one
		// is missing, SelectSingleNode returns null and the SelectNodes call after it throws.
		XmlDocument xmlDoc = WMUtils.createXml(RalnoTec.instance.assets.loadResourceText("Data/unlock_reqs"));
		XmlNode mainNode = xmlDoc.FirstChild;
		XmlNode node;

		node = mainNode.SelectSingleNode("worlds");

		// Parse world requirements
		//
		XmlNodeList worldList = node.SelectNodes("world");
		string tempString;
		XmlNodeList tempList;

		// These dictionaries are the ones loadInformationalXmls registers. This method is called
		// at the end of loadPlayerPreferences, after that has happened.
		Dictionary<string, WorldDefData> _worldDict = RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
		Dictionary<string, CharacterDefData> _charDict = RalnoTec.instance.getObject("object_char_dict") as Dictionary<string, CharacterDefData>;
		Dictionary<string, CarDefData> _carDict = RalnoTec.instance.getObject("object_car_dict") as Dictionary<string, CarDefData>;
		Dictionary<string, PerkDefData> _perkDict = RalnoTec.instance.getObject("object_perk_dict") as Dictionary<string, PerkDefData>;
		CupDefData cupData = RalnoTec.instance.getObject("object_cup") as CupDefData;

		WorldDefData wdefData = null;

		foreach (XmlNode n in worldList)
		{
			tempString = n.Attributes.GetNamedItem("id").InnerText;
			tempList = n.SelectNodes("require");
			// A world id with no matching definition is skipped, together with its requirements
			// and all of its track entries.
			if (_worldDict.TryGetValue(tempString, out wdefData))
			{
				foreach (XmlNode subn in tempList)
				{
					_parseRequirementXmlNode(wdefData, subn);
				}

				// Get tracks
				//
				XmlNodeList tracksList = n.SelectNodes("track");
				TrackDefData track = null;

				foreach (XmlNode subn in tracksList)
				{
					tempString = subn.Attributes.GetNamedItem("id").InnerText;
					tempList = subn.SelectNodes("require");
					// A track id is looked up only in its own world's tracks, so the same id under
					// a different world does not match.
					if (wdefData.tracks.TryGetValue(tempString, out track))
					{
						foreach (XmlNode subn2 in tempList)
						{
							_parseRequirementXmlNode(track, subn2);
						}
					}
				}
			}
		}

		// Parse cup requirements
		//
		XmlNode cupSingleDefNode = node.SelectSingleNode("cup");
		// "cup" is searched for under the "worlds" element, because node still refers to it at
		// this point.
		XmlNodeList cupList = cupSingleDefNode.SelectNodes("require");

		foreach (XmlNode n in cupList)
		{
			_parseRequirementXmlNode(cupData, n);
		}

		// Get tracks
		//
		XmlNodeList cupTracksList = cupSingleDefNode.SelectNodes("track");
		TrackDefData cupTrack = null;

		foreach (XmlNode n in cupTracksList)
		{
			tempString = n.Attributes.GetNamedItem("id").InnerText;
			tempList = n.SelectNodes("require");
			// Cup tracks are matched against cupData.cups, which _parseWorldInformationXml fills
			// from the cup's own track list.
			if (cupData.cups.TryGetValue(tempString, out cupTrack))
			{
				foreach (XmlNode subn in tempList)
				{
					_parseRequirementXmlNode(cupTrack, subn);
				}
			}
		}

		// Parse char requirements
		//
		node = mainNode.SelectSingleNode("characters");
		// The worldList variable is reused here to hold the character nodes.
		worldList = node.SelectNodes("character");
		CharacterDefData charData = null;

		foreach (XmlNode n in worldList)
		{
			tempString = n.Attributes.GetNamedItem("id").InnerText;
			tempList = n.SelectNodes("require");
			if (_charDict.TryGetValue(tempString, out charData))
			{
				foreach (XmlNode subn in tempList)
				{
					_parseRequirementXmlNode(charData, subn);
				}
			}
		}

		// Parse car requirements
		//
		node = mainNode.SelectSingleNode("cars");
		worldList = node.SelectNodes("car");
		CarDefData carData = null;

		foreach (XmlNode n in worldList)
		{
			tempString = n.Attributes.GetNamedItem("id").InnerText;
			tempList = n.SelectNodes("require");
			if (_carDict.TryGetValue(tempString, out carData))
			{
				foreach (XmlNode subn in tempList)
				{
					_parseRequirementXmlNode(carData, subn);
				}
			}
		}

		// Parse perk requirements
		//
		node = mainNode.SelectSingleNode("perks");
		worldList = node.SelectNodes("perk");
		PerkDefData perkData = null;

		foreach (XmlNode n in worldList)
		{
			tempString = n.Attributes.GetNamedItem("id").InnerText;
			tempList = n.SelectNodes("require");
			if (_perkDict.TryGetValue(tempString, out perkData))
			{
				foreach (XmlNode subn in tempList)
				{
					_parseRequirementXmlNode(perkData, subn);
				}
			}
		}
	}

	/// <summary>
	/// Maps a requirement "type" attribute to the enum. An unrecognized string is logged and falls
	/// back to FISTS, so that node is then parsed as a fists requirement and must carry "id" and
	/// "amount" attributes.
	/// </summary>
	private static REQUIREMENT _xmlStringToRequirement(string pRequirement)
	{
		switch (pRequirement)
		{
			case "fists":
				return REQUIREMENT.FISTS;
			case "race":
				return REQUIREMENT.BEAT_RACE;
			case "elim":
				return REQUIREMENT.BEAT_ELIM;
			case "cup_1st":
				return REQUIREMENT.CUP_1ST;
			case "beat_zone":
				return REQUIREMENT.BEAT_ZONE;
			case "coins":
				return REQUIREMENT.COINS;
			case "unlocked":
				return REQUIREMENT.UNLOCKED;
			case "purchase":
				return REQUIREMENT.PURCHASE;
			default:
				UnityEngine.Debug.Log("[DataManager](xmlStringToRequirement) Unrecognized string \"" + pRequirement + "\"");
				break;
		}

		return REQUIREMENT.FISTS;
	}

	private static void _parseRequirementXmlNode(LockableDefData pData, XmlNode pNode)
	{
		string reqId = string.Empty;
		int reqAmount = 0;
		// Every require node needs a "type" attribute. Without one, GetNamedItem returns null and
		// reading InnerText throws.
		REQUIREMENT reqType = _xmlStringToRequirement(pNode.Attributes.GetNamedItem("type").InnerText);

		// Only FISTS and UNLOCKED read their key from the node. The BEAT_*, CUP_1ST and COINS
		// cases use fixed DataCloud keys that loadPlayerPreferences fills. For example, type
		// "coins" with amount "500" becomes UnlockReqDefDataAmount("int_total_coins", COINS, 500).
		switch (reqType)
		{
			case REQUIREMENT.FISTS:
				reqId = pNode.Attributes.GetNamedItem("id").InnerText;
				// Convert.ToInt32 throws a FormatException if "amount" is not an integer, and a
				// missing attribute throws before the conversion runs.
				reqAmount = Convert.ToInt32(pNode.Attributes.GetNamedItem("amount").InnerText);
				pData.addRequirement(new UnlockReqDefDataAmount(reqId, reqType, reqAmount));
				break;
			case REQUIREMENT.UNLOCKED:
				reqId = pNode.Attributes.GetNamedItem("id").InnerText;
				pData.addRequirement(new UnlockReqDefData(reqId, reqType));
				break;
			case REQUIREMENT.BEAT_RACE:
				reqId = "bool_race_beat";
				pData.addRequirement(new UnlockReqDefData(reqId, reqType));
				break;
			case REQUIREMENT.BEAT_ELIM:
				reqId = "bool_elim_beat";
				pData.addRequirement(new UnlockReqDefData(reqId, reqType));
				break;
			case REQUIREMENT.BEAT_ZONE:
				reqId = "bool_beat_zone";
				pData.addRequirement(new UnlockReqDefData(reqId, reqType));
				break;
			case REQUIREMENT.CUP_1ST:
				reqId = "bool_cup_1st";
				pData.addRequirement(new UnlockReqDefData(reqId, reqType));
				break;
			case REQUIREMENT.COINS:
				reqId = "int_total_coins";
				reqAmount = Convert.ToInt32(pNode.Attributes.GetNamedItem("amount").InnerText);
				pData.addRequirement(new UnlockReqDefDataAmount(reqId, reqType, reqAmount));
				break;
			case REQUIREMENT.PURCHASE:
				// A purchase requirement has no DataCloud key and carries only the amount.
				reqId = string.Empty;
				reqAmount = Convert.ToInt32(pNode.Attributes.GetNamedItem("amount").InnerText);
				pData.addRequirement(new UnlockReqDefDataAmount(reqId, reqType, reqAmount));
				break;
			default:
				break;
		}
	}

	//================ Save Load Functions

	public static void save()
	{
		// Nothing is written here. Any listener registered for "event_save" on the dispatcher does
		// the actual persisting, and it gets a null payload.
		RalnoTec.instance.dispatcher.dispatchEvent(new WMEvent("event_save", null));
	}

	public static void reset()
	{
		// Wiping save data
		PlayerPrefs.DeleteAll();

		// The old save file is loaded only to reuse its XmlDocument. RemoveAll clears every node,
		// so no earlier progress survives. A null result, meaning no file, gets a new document
		// instead.
		XmlDocument xmlDoc = WMUtils.createXml(RalnoTec.instance.assets.loadLocalText("save_data.xml"));

		if (xmlDoc == null)
		{
			xmlDoc = new XmlDocument();
		}
		else
		{
			xmlDoc.RemoveAll();
		}

		// This builds the same skeleton initializePreferences writes for a new user: a save_data
		// root holding version "0".
		XmlElement docElement = xmlDoc.CreateElement("save_data");
		xmlDoc.AppendChild(docElement);

		XmlElement versionElement = xmlDoc.CreateElement("version");
		versionElement.InnerText = "0";
		docElement.AppendChild(versionElement);

		// The document must be registered before loadPlayerPreferences runs, because that method
		// reads it back from the registry by this key.
		RalnoTec.instance.setObject("object_save_xml", xmlDoc);

		// Definitions are re-parsed first, which replaces the dictionaries and returns every lock
		// state to the definition files' "l" values. loadPlayerPreferences then finds an empty
		// save and keeps those defaults.
		loadInformationalXmls();
		loadPlayerPreferences();

		// Saving after the reload lets the save listeners persist the freshly defaulted state.
		save();

		// Tells the flow system that a reset happened, and only after data and save are complete.
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", "flow_reset_data"));
	}

	public static void initializePreferences()
	{
		// An existing save file is kept exactly as loaded. Only when createXml returns null does a
		// skeleton get built. Neither definitions nor preferences are loaded here.
		XmlDocument xmlDoc = WMUtils.createXml(RalnoTec.instance.assets.loadLocalText("save_data.xml"));
		bool newUser = false;

		if (xmlDoc == null)
		{
			xmlDoc = new XmlDocument();
			newUser = true;
		}

		if (newUser)
		{
			XmlElement docElement = xmlDoc.CreateElement("save_data");
			xmlDoc.AppendChild(docElement);

			XmlElement versionElement = xmlDoc.CreateElement("version");
			versionElement.InnerText = "0";
			docElement.AppendChild(versionElement);
		}

		RalnoTec.instance.setObject("object_save_xml", xmlDoc);
	}

	public static void loadInformationalXmls()
	{
		// Each parser builds a new dictionary and replaces the registry entry, so any earlier
		// definition objects and their loaded lock states are dropped. Worlds and the cup come
		// first, then characters, cars and perks.
		_parseWorldInformationXml();
		_parseCharacterInformationXml();
		_parseCarInformationXml();
		_parsePerkInformationXml();
	}

	public static void loadPlayerPreferences()
	{
		// Preconditions: "object_save_xml" is registered and loadInformationalXmls has run. Save
		// values are flat elements under the root, each read from its "value" attribute. A missing
		// element falls back to the default passed to _loadValueFromXml.
		bool soundOff = false;
		bool musicOff = false;

		Dictionary<string, WorldDefData> _worldDict = RalnoTec.instance.getObject("object_world_dict") as Dictionary<string, WorldDefData>;
		Dictionary<string, CharacterDefData> _charDict = RalnoTec.instance.getObject("object_char_dict") as Dictionary<string, CharacterDefData>;
		Dictionary<string, CarDefData> _carDict = RalnoTec.instance.getObject("object_car_dict") as Dictionary<string, CarDefData>;
		Dictionary<string, PerkDefData> _perkDict = RalnoTec.instance.getObject("object_perk_dict") as Dictionary<string, PerkDefData>;
		CupDefData cupData = RalnoTec.instance.getObject("object_cup") as CupDefData;

		XmlDocument xmlDoc = RalnoTec.instance.getObject("object_save_xml") as XmlDocument;
		// FirstChild is treated as the save_data root, and each setting is found by element name
		// directly beneath it.
		XmlNode docElement = xmlDoc.FirstChild;
		XmlNode prefNode;

		prefNode = docElement.SelectSingleNode("world");
		// Preference elements store their choice in an "id" attribute. A missing element falls
		// back to the default id that the definition parsers registered.
		_loadPrefFromXml(prefNode, "string_default_world", "string_pref_world");

		prefNode = docElement.SelectSingleNode("character");
		_loadPrefFromXml(prefNode, "string_default_char", "string_pref_char");

		prefNode = docElement.SelectSingleNode("car");
		_loadPrefFromXml(prefNode, "string_default_car", "string_pref_car");

		prefNode = docElement.SelectSingleNode("perk1");
		_loadPrefFromXml(prefNode, "string_default_perk_1", "string_pref_perk_1");

		prefNode = docElement.SelectSingleNode("perk2");
		_loadPrefFromXml(prefNode, "string_default_perk_2", "string_pref_perk_2");

		prefNode = docElement.SelectSingleNode("perk3");
		_loadPrefFromXml(prefNode, "string_default_perk_3", "string_pref_perk_3");

		xmlDoc = RalnoTec.instance.getObject("object_save_xml") as XmlDocument;
		docElement = xmlDoc.FirstChild;

		XmlNode subNode;

		// Parse world files for locked status and fists earned
		//
		foreach (WorldDefData worldData in _worldDict.Values)
		{
			foreach (TrackDefData tr in worldData.tracks.Values)
			{
				// Keys are built per item id. For example, track "t1" with <int_fists_t1
				// value="2"/> gets fistsEarned 2, and with no such element it gets -1.
				subNode = docElement.SelectSingleNode("int_fists_" + tr.id);
				tr.fistsEarned = Convert.ToInt32(_loadValueFromXml(subNode, "-1"));
				subNode = docElement.SelectSingleNode("bool_locked_" + tr.id);
				// When the save has no entry, the default is the definition's current lock state.
				// Only the exact text "true" counts as locked, so "True" unlocks.
				tr.locked = _applyLockOption((_loadValueFromXml(subNode, tr.locked ? "true" : "false") == "true"));
			}
			subNode = docElement.SelectSingleNode("bool_locked_" + worldData.id);
			worldData.locked = _applyLockOption((_loadValueFromXml(subNode, worldData.locked ? "true" : "false") == "true"));
			subNode = docElement.SelectSingleNode("bool_zone_beat_" + worldData.id);
			// Zone-beat flags go through _applyLockOption just like lock states do, unlike the
			// other boolean flags below.
			DataCloud.instance.setBool("bool_zone_beat_" + worldData.id, _applyLockOption((_loadValueFromXml(subNode, "false") == "true")));
			subNode = docElement.SelectSingleNode("int_race_fist_" + worldData.id);
			DataCloud.instance.setInt("int_race_fist_" + worldData.id, Convert.ToInt32(_loadValueFromXml(subNode, "0")));
			subNode = docElement.SelectSingleNode("int_chal_fist_" + worldData.id);
			DataCloud.instance.setInt("int_chal_fist_" + worldData.id, Convert.ToInt32(_loadValueFromXml(subNode, "0")));
		}

		// Parse character file for locked status
		//
		foreach (CharacterDefData charData in _charDict.Values)
		{
			subNode = docElement.SelectSingleNode("bool_locked_" + charData.id);
			charData.locked = _applyLockOption((_loadValueFromXml(subNode, charData.locked ? "true" : "false") == "true"));
		}

		// Parse car file for locked status
		//
		foreach (CarDefData carData in _carDict.Values)
		{
			subNode = docElement.SelectSingleNode("bool_locked_" + carData.id);
			carData.locked = _applyLockOption((_loadValueFromXml(subNode, carData.locked ? "true" : "false") == "true"));
		}

		// Parse perk file for locked status
		//
		foreach (PerkDefData perkData in _perkDict.Values)
		{
			subNode = docElement.SelectSingleNode("bool_locked_" + perkData.id);
			perkData.locked = _applyLockOption((_loadValueFromXml(subNode, perkData.locked ? "true" : "false") == "true"));
		}

		// Parse cup file for locked status
		//
		subNode = docElement.SelectSingleNode("bool_locked_" + cupData.id);
		cupData.locked = _applyLockOption((_loadValueFromXml(subNode, cupData.locked ? "true" : "false") == "true"));

		foreach (TrackDefData tr in cupData.cups.Values)
		{
			subNode = docElement.SelectSingleNode("int_fists_" + tr.id);
			tr.fistsEarned = Convert.ToInt32(_loadValueFromXml(subNode, "-1"));
			subNode = docElement.SelectSingleNode("bool_locked_" + tr.id);
			tr.locked = _applyLockOption((_loadValueFromXml(subNode, tr.locked ? "true" : "false") == "true"));
		}

		// Get player val stuff (coins earned throughout all playthrough; for starting kart store)
		//
		subNode = docElement.SelectSingleNode("int_time_played");
		// These counters default to 0. A non-integer "value" makes Convert.ToInt32 throw, which
		// stops the rest of the load.
		DataCloud.instance.setInt("int_time_played", Convert.ToInt32(_loadValueFromXml(subNode, "0")));
		subNode = docElement.SelectSingleNode("int_total_coins");
		DataCloud.instance.setInt("int_total_coins", Convert.ToInt32(_loadValueFromXml(subNode, "0")));
		subNode = docElement.SelectSingleNode("bool_cup_1st");
		DataCloud.instance.setBool("bool_cup_1st", (_loadValueFromXml(subNode, "false") == "true"));

		subNode = docElement.SelectSingleNode("bool_race_beat");
		DataCloud.instance.setBool("bool_race_beat", (_loadValueFromXml(subNode, "false") == "true"));
		subNode = docElement.SelectSingleNode("bool_elim_beat");
		DataCloud.instance.setBool("bool_elim_beat", (_loadValueFromXml(subNode, "false") == "true"));
		subNode = docElement.SelectSingleNode("bool_beat_zone");
		DataCloud.instance.setBool("bool_beat_zone", (_loadValueFromXml(subNode, "false") == "true"));

		// Options
		//
		subNode = docElement.SelectSingleNode("bool_sound_off");
		// Option flags default to false. The sound and music values are kept in locals so the mute
		// calls below can use them.
		soundOff = (_loadValueFromXml(subNode, "false") == "true");
		DataCloud.instance.setBool("bool_sound_off", soundOff);
		subNode = docElement.SelectSingleNode("bool_music_off");
		musicOff = (_loadValueFromXml(subNode, "false") == "true");
		DataCloud.instance.setBool("bool_music_off", musicOff);
		subNode = docElement.SelectSingleNode("bool_use_accel");
		DataCloud.instance.setBool("bool_use_accel", (_loadValueFromXml(subNode, "false") == "true"));

		// Tutorial booleans
		subNode = docElement.SelectSingleNode("bool_tut_edit_racer_race");
		// Tutorial flags default to true, so a new save shows every tutorial until a "false" value
		// is stored.
		DataCloud.instance.setBool("bool_tut_edit_racer_race", (_loadValueFromXml(subNode, "true") == "true"));
		subNode = docElement.SelectSingleNode("bool_tut_edit_racer_cup");
		DataCloud.instance.setBool("bool_tut_edit_racer_cup", (_loadValueFromXml(subNode, "true") == "true"));
		subNode = docElement.SelectSingleNode("bool_tut_edit_racer");
		DataCloud.instance.setBool("bool_tut_edit_racer", (_loadValueFromXml(subNode, "true") == "true"));

		subNode = docElement.SelectSingleNode("bool_tut_race");
		DataCloud.instance.setBool("bool_tut_race", (_loadValueFromXml(subNode, "true") == "true"));
		subNode = docElement.SelectSingleNode("bool_tut_elim");
		DataCloud.instance.setBool("bool_tut_elim", (_loadValueFromXml(subNode, "true") == "true"));
		subNode = docElement.SelectSingleNode("bool_tut_coin");
		DataCloud.instance.setBool("bool_tut_coin", (_loadValueFromXml(subNode, "true") == "true"));
		subNode = docElement.SelectSingleNode("bool_tut_boost");
		DataCloud.instance.setBool("bool_tut_boost", (_loadValueFromXml(subNode, "true") == "true"));
		subNode = docElement.SelectSingleNode("bool_tut_missile");
		DataCloud.instance.setBool("bool_tut_missile", (_loadValueFromXml(subNode, "true") == "true"));
		subNode = docElement.SelectSingleNode("bool_tut_gameplay");
		DataCloud.instance.setBool("bool_tut_gameplay", (_loadValueFromXml(subNode, "true") == "true"));

		// Mutes are applied only after both option values have been read from the save.
		RalnoTec.instance.sound.setMuteSfx(soundOff);
		RalnoTec.instance.sound.setMuteMusic(musicOff);

		// Parse requirements data
		//
		_parseUnlockRequirements();

		// Calculate stats for the saved car and perks
		//
		string lastSaveCarId = DataCloud.instance.getString("string_pref_car");
		// Only the first two perk preferences are passed to calculateStats. The car and perk ids
		// come from the preferences set at the top of this method.
		string perk1 = DataCloud.instance.getString("string_pref_perk_1");
		string perk2 = DataCloud.instance.getString("string_pref_perk_2");
		calculateStats(lastSaveCarId, perk1, perk2);
	}

	// Calculate stats and return them as a StatsData object
	//
	public static StatsData calculateStats(string pCarId, string pPerk1Id, string pPerk2Id)
	{
		// The car and both perks must exist in the registered dictionaries. The indexers throw
		// KeyNotFoundException for an unknown id, for example a preference id left in a save after
		// its definition was removed.
		Dictionary<string, CarDefData> _carDict = RalnoTec.instance.getObject("object_car_dict") as Dictionary<string, CarDefData>;
		Dictionary<string, PerkDefData> _perkDict = RalnoTec.instance.getObject("object_perk_dict") as Dictionary<string, PerkDefData>;

		CarDefData carData = _carDict[pCarId];
		PerkDefData perk1 = _perkDict[pPerk1Id];
		PerkDefData perk2 = _perkDict[pPerk2Id];

		// calculate base stats
		float speed = _calculateBaseStat("speed", carData);
		// Base stats come only from the car. They are summed per type and are not clamped.
		float accel = _calculateBaseStat("accel", carData);
		float jump = _calculateBaseStat("jump", carData);
		float boost = _calculateBaseStat("boost", carData);

		// calculate "extra" stats
		float speedExtra = _calculateStat("speed", perk1, perk2);
		// Perk bonuses are summed across both perks and capped at ConstantsGameplay.MAX_STAT, but
		// they have no lower bound, so negative totals pass through.
		float accelExtra = _calculateStat("accel", perk1, perk2);
		float jumpExtra = _calculateStat("jump", perk1, perk2);
		float boostExtra = _calculateStat("boost", perk1, perk2);

		// Check for "extra flags"
		//
		List<string> extras = _checkForExtras(perk1, perk2);
		// The StatsData dictionary pairs key strings with values in alternating order, and
		// "extras" maps to the list of extra flags.
		StatsData data = new StatsData(
				WMUtils.dictionaryFromStringsandValues(new object[]{
						"base_speed", speed,
						"base_acceleration", accel,
						"base_jump", jump, 
						"base_boost", boost,
						"speed", speedExtra,
						"acceleration", accelExtra,
						"jump", jumpExtra,
						"boost", boostExtra,
						"extras", extras
				}));

		return data;
	}

	/// <summary>
	/// Adds every car stat entry whose type matches, so two "speed" entries of 1 and 2 give 3. A
	/// car with no entry of that type gives 0.
	/// </summary>
	private static float _calculateBaseStat(string pType, CarDefData pCarData)
	{
		float retVal = 0;

		foreach (StatDefData sdd in pCarData.stats)
		{
			if (sdd.type == pType)
			{
				retVal += sdd.amount;
			}
		}

		return retVal;
	}

	/// <summary>
	/// Adds perk 1's and perk 2's matching entries, then caps the total. For example, speed 2 plus
	/// speed 3 gives 5 before the MAX_STAT cap. Stat types are matched by exact, case-sensitive
	/// string.
	/// </summary>
	private static float _calculateStat(string pType, PerkDefData pPerk1Data, PerkDefData pPerk2Data)
	{
		float retVal = 0;

		foreach (StatDefData sdd in pPerk1Data.stats)
		{
			if (sdd.type == pType)
			{
				retVal += sdd.amount;
			}
		}

		foreach (StatDefData sdd in pPerk2Data.stats)
		{
			if (sdd.type == pType)
			{
				retVal += sdd.amount;
			}
		}

		if (retVal > ConstantsGameplay.MAX_STAT)
		{
			retVal = ConstantsGameplay.MAX_STAT;
		}

		return retVal;
	}

	/// <summary>
	/// Collects the "extra" string of each "extra"-type stat, perk 1 first and then perk 2,
	/// repeating it according to the stat's amount.
	/// </summary>
	private static List<string> _checkForExtras(PerkDefData pPerk1Data, PerkDefData pPerk2Data)
	{
		List<string> extras = new List<string>();
		foreach (StatDefData sdd in pPerk1Data.stats)
		{
			if (sdd.type == "extra")
			{
				// amount is a float compared against an int counter, so amount 2 adds two copies,
				// amount 1.5 also adds two (i = 0 and i = 1), and 0 or less adds none.
				for (int i = 0; i < sdd.amount; i++)
				{
					extras.Add(sdd.extra);
				}
			}
		}

		foreach (StatDefData sdd in pPerk2Data.stats)
		{
			if (sdd.type == "extra")
			{
				for (int i = 0; i < sdd.amount; i++)
				{
					extras.Add(sdd.extra);
				}
			}
		}

		return extras;
	}

	//================ Parsing Functions

	private static void _loadPrefFromPlayerPrefs(string pDefaultCloudKey, string pSaveCloudKey)
	{
		// Copies a preference into DataCloud, taking the PlayerPrefs value when that key exists
		// and otherwise the default string registered in RalnoTec.
		string data;

		// First check player prefs and store
		//
		if (PlayerPrefs.HasKey(pSaveCloudKey))
		{
			data = PlayerPrefs.GetString(pSaveCloudKey);
		}
		// if cloud store doesnt have the key, Load a default from the cloud
		//
		else
		{
			data = RalnoTec.instance.getString(pDefaultCloudKey);
		}

		DataCloud.instance.setString(pSaveCloudKey, data);
	}

	/// <summary>
	/// Presence of the element alone decides which source is used. An element that exists without
	/// an "id" attribute throws instead of falling back.
	/// </summary>
	private static void _loadPrefFromXml(XmlNode pXmlNode, string pDefaultCloudKey, string pSaveCloudKey)
	{
		string data;

		if (pXmlNode != null)
		{
			data = pXmlNode.Attributes.GetNamedItem("id").InnerText;
		}
		else
		{
			data = RalnoTec.instance.getString(pDefaultCloudKey);
		}

		DataCloud.instance.setString(pSaveCloudKey, data);
	}

	/// <summary>
	/// The default is returned only when the element is missing. An element without a "value"
	/// attribute throws.
	/// </summary>
	private static string _loadValueFromXml(XmlNode pXmlNode, string pDefault)
	{
		if (pXmlNode != null)
		{
			return pXmlNode.Attributes.GetNamedItem("value").InnerText;
		}

		return pDefault;
	}

	/// <summary>
	/// Every world needs "id", "n", "dr" and "l" attributes, and "l" locks only when it is exactly
	/// "true". Duplicate world ids make Dictionary.Add throw an ArgumentException.
	/// </summary>
	private static void _parseWorldInformationXml()
	{
		XmlDocument xmlDoc = WMUtils.createXml(RalnoTec.instance.assets.loadResourceText("Data/Levels/world_list"));
		XmlNode dataNode = xmlDoc.FirstChild;


		Dictionary<string, WorldDefData> _worldDict = new Dictionary<string, WorldDefData>();
		XmlNodeList worldList = dataNode.SelectNodes("world");

		string tempId;
		string tempName;
		string tempDir;
		bool tempLock;

		foreach (XmlNode worldnode in worldList)
		{
			tempId = worldnode.Attributes.GetNamedItem("id").InnerText;
			tempName = worldnode.Attributes.GetNamedItem("n").InnerText;
			tempDir = worldnode.Attributes.GetNamedItem("dr").InnerText;
			tempLock = (worldnode.Attributes.GetNamedItem("l").InnerText.Equals("true"));

			XmlNodeList tempList;
			Dictionary<string, TrackDefData> racesArrayForWorld = new Dictionary<string, TrackDefData>();
			Dictionary<string, TrackDefData> challengesArrayForWorld = new Dictionary<string, TrackDefData>();
			Dictionary<string, TrackDefData> exhibitionArrayForWorld = new Dictionary<string, TrackDefData>();

			// The "races", "challenges" and "exhib" sections are each optional and each gets its
			// own dictionary. A track id has to be unique only within its section.
			XmlNode racesNode = worldnode.SelectSingleNode("races");
			XmlNode challengesNode = worldnode.SelectSingleNode("challenges");
			XmlNode exhibitionNode = worldnode.SelectSingleNode("exhib");

			// Get races array
			//
			if (racesNode != null)
			{
				tempList = racesNode.SelectNodes("track");

				foreach (XmlNode n in tempList)
				{
					_parseTrackInfo(n, racesArrayForWorld);
				}
			}

			// Get challenges array
			//
			if (challengesNode != null)
			{
				tempList = challengesNode.SelectNodes("track");

				foreach (XmlNode n in tempList)
				{
					_parseTrackInfo(n, challengesArrayForWorld);
				}
			}

			// Get exhibition array
			//
			if (exhibitionNode != null)
			{
				tempList = exhibitionNode.SelectNodes("track");

				foreach (XmlNode n in tempList)
				{
					_parseTrackInfo(n, exhibitionArrayForWorld);
				}
			}

			WorldDefData worldData = new WorldDefData(tempId, tempName, tempDir, racesArrayForWorld, challengesArrayForWorld, exhibitionArrayForWorld, tempLock);
			_worldDict.Add(tempId, worldData);
		}

		RalnoTec.instance.setObject("object_world_dict", _worldDict);

		Dictionary<string, TrackDefData> cupArray = new Dictionary<string, TrackDefData>();
		// A "cup" element is required under the root, and its tracks go into a separate dictionary
		// that the CupDefData receives.
		XmlNode cupNode = dataNode.SelectSingleNode("cup");
		string cupId = cupNode.Attributes.GetNamedItem("id").InnerText;
		string cupName = cupNode.Attributes.GetNamedItem("n").InnerText;
		string cupDir = cupNode.Attributes.GetNamedItem("dr").InnerText;
		bool cupLock = cupNode.Attributes.GetNamedItem("l").InnerText.Equals("true");

		worldList = cupNode.SelectNodes("track");
		foreach (XmlNode n in worldList)
		{
			_parseTrackInfo(n, cupArray);
		}

		RalnoTec.instance.setObject("object_cup", new CupDefData(cupId, cupName, cupDir, cupArray, cupLock));

		// A "default" element with an "id" is required. Its value becomes "string_default_world",
		// which loadPlayerPreferences falls back to.
		string tempString = dataNode.SelectSingleNode("default").Attributes.GetNamedItem("id").InnerText;
		RalnoTec.instance.setString("string_default_world", tempString);
	}

	/// <summary>
	/// Adds one track definition to the given dictionary. The "id", "n", "t", "s", "d" and "l"
	/// attributes are all required, and a duplicate id in the same dictionary throws.
	/// </summary>
	private static void _parseTrackInfo(XmlNode n, Dictionary<string, TrackDefData> pTrackDict)
	{
		List<AIDefData> aiList = new List<AIDefData>();

		string tempId = n.Attributes.GetNamedItem("id").InnerText;
		string tempName = n.Attributes.GetNamedItem("n").InnerText;
		string tempType = n.Attributes.GetNamedItem("t").InnerText;
		string tempScene = n.Attributes.GetNamedItem("s").InnerText;
		string tempEnv = n.Attributes.GetNamedItem("d").InnerText;
		bool tempLock = n.Attributes.GetNamedItem("l").InnerText.Equals("true");

		string tempCarId;
		string tempCarName;

		List<int> fistsReq = new List<int>();

		if (n.Attributes.Count != 0)
		{
			// Optional "f1" to "f3" attributes are appended in order with gaps collapsed. With
			// f1="10" and f3="30" and no f2, the list is [10, 30], so positions do not always
			// match attribute numbers.
			for (int fist = 0; fist < 3; fist++)
			{
				if (n.Attributes.GetNamedItem("f" + ( fist + 1 )) != null)
				{
					// int.Parse throws on a non-integer value.
					fistsReq.Add(int.Parse(n.Attributes.GetNamedItem("f" + ( fist + 1 )).InnerText));
				}
			}
		}

		// Each "ai" child needs "c" and "p" attributes, which are passed to AIDefData as ("p"
		// value, "c" value).
		foreach (XmlNode n2 in n.SelectNodes("ai"))
		{
			tempCarId = n2.Attributes.GetNamedItem("c").InnerText;
			tempCarName = n2.Attributes.GetNamedItem("p").InnerText;

			aiList.Add(new AIDefData(tempCarName, tempCarId));
		}

		TrackDefData tempTrackData = new TrackDefData(tempId, tempName, tempType, tempScene, tempEnv, tempLock, aiList, fistsReq, 0);


		pTrackDict.Add(tempId, tempTrackData);
	}

	private static void _parseCharacterInformationXml()
	{
		// Each character needs "id", "n" and "l" attributes. Duplicate ids throw, and the root's
		// "default" id becomes "string_default_char".
		XmlDocument xmlDoc = WMUtils.createXml(RalnoTec.instance.assets.loadResourceText("Data/Characters/character_list"));
		XmlNode dataNode = xmlDoc.FirstChild;

		Dictionary<string, CharacterDefData> _charDict = new Dictionary<string, CharacterDefData>();
		XmlNodeList charList = dataNode.SelectNodes("character");

		string tempId;
		string tempName;
		bool tempLock;

		foreach (XmlNode charNode in charList)
		{
			tempId = charNode.Attributes.GetNamedItem("id").InnerText;
			tempName = charNode.Attributes.GetNamedItem("n").InnerText;
			tempLock = (charNode.Attributes.GetNamedItem("l").InnerText.Equals("true"));

			CharacterDefData charData = new CharacterDefData(tempId, tempName, tempLock);
			_charDict.Add(tempId, charData);
		}

		RalnoTec.instance.setObject("object_char_dict", _charDict);

		string tempString = dataNode.SelectSingleNode("default").Attributes.GetNamedItem("id").InnerText;
		RalnoTec.instance.setString("string_default_char", tempString);
	}

	private static void _parseCarInformationXml()
	{
		// Each car needs "id", "n" and "l" attributes plus any number of "stat" children with "t"
		// and "amt". Car stats always get an empty extra string.
		XmlDocument xmlDoc = WMUtils.createXml(RalnoTec.instance.assets.loadResourceText("Data/Cars/car_list"));
		XmlNode dataNode = xmlDoc.FirstChild;

		Dictionary<string, CarDefData> _carDict = new Dictionary<string, CarDefData>();
		XmlNodeList carList = dataNode.SelectNodes("car");

		string tempId;
		string tempName;
		List<StatDefData> tempStats;
		bool tempLock;
		XmlNodeList subList;

		foreach (XmlNode carNode in carList)
		{
			tempId = carNode.Attributes.GetNamedItem("id").InnerText;
			tempName = carNode.Attributes.GetNamedItem("n").InnerText;
			tempStats = new List<StatDefData>();
			tempLock = (carNode.Attributes.GetNamedItem("l").InnerText.Equals("true"));

			subList = carNode.SelectNodes("stat");

			foreach (XmlNode subNode in subList)
			{
				string tempType = subNode.Attributes.GetNamedItem("t").InnerText;
				// Read with the invariant culture, so "amt" takes a dot as its decimal separator
				// whatever the device's culture.
				float tempAmount = Convert.ToSingle(subNode.Attributes.GetNamedItem("amt").InnerText, System.Globalization.CultureInfo.InvariantCulture);

				tempStats.Add(new StatDefData(tempType, tempAmount, string.Empty));
			}

			CarDefData carData = new CarDefData(tempId, tempName, tempStats, tempLock);
			_carDict.Add(tempId, carData);
		}

		RalnoTec.instance.setObject("object_car_dict", _carDict);

		// The root's "default" id becomes "string_default_car", the fallback for the car
		// preference.
		string tempString = dataNode.SelectSingleNode("default").Attributes.GetNamedItem("id").InnerText;
		RalnoTec.instance.setString("string_default_car", tempString);
	}

	private static void _parsePerkInformationXml()
	{
		// Each perk needs "id", "n", "t", "l", "d" and "c" attributes. Duplicate ids throw.
		XmlDocument xmlDoc = WMUtils.createXml(RalnoTec.instance.assets.loadResourceText("Data/Perks/perk_list"));
		XmlNode dataNode = xmlDoc.FirstChild;

		Dictionary<string, PerkDefData> _perkDict = new Dictionary<string, PerkDefData>();
		XmlNodeList perkList = dataNode.SelectNodes("perk");

		string tempId;
		string tempName;
		string tempSubtitle;
		List<StatDefData> tempStats;
		bool tempLock;
		string tempDescription;
		string tempCategory;
		XmlNodeList subList;

		foreach (XmlNode perkNode in perkList)
		{
			tempId = perkNode.Attributes.GetNamedItem("id").InnerText;
			tempName = perkNode.Attributes.GetNamedItem("n").InnerText;
			tempSubtitle = perkNode.Attributes.GetNamedItem("t").InnerText;
			tempStats = new List<StatDefData>();
			tempLock = (perkNode.Attributes.GetNamedItem("l").InnerText.Equals("true"));
			tempDescription = perkNode.Attributes.GetNamedItem("d").InnerText;
			tempCategory = perkNode.Attributes.GetNamedItem("c").InnerText;
			subList = perkNode.SelectNodes("stat");

			foreach (XmlNode subNode in subList)
			{
				string tempType = subNode.Attributes.GetNamedItem("t").InnerText;
				// Like car stats, "amt" is read with the invariant culture, so it can be
				// fractional, which _checkForExtras relies on when it repeats extras.
				float tempAmount = Convert.ToSingle(subNode.Attributes.GetNamedItem("amt").InnerText, System.Globalization.CultureInfo.InvariantCulture);

				string tempExtra = string.Empty;
				// Only "extra"-type stats read an "e" attribute, which then becomes the flag
				// _checkForExtras collects. Every other type gets an empty string.
				if (tempType == "extra")
				{
					tempExtra = subNode.Attributes.GetNamedItem("e").InnerText;
				}

				tempStats.Add(new StatDefData(tempType, tempAmount, tempExtra));
			}

			PerkDefData perkData = new PerkDefData(tempId, tempName, tempSubtitle, tempStats, tempDescription, tempCategory, tempLock);

			_perkDict.Add(tempId, perkData);
		}

		RalnoTec.instance.setObject("object_perk_dict", _perkDict);

		// "default_1", "default_2" and "default_3" must all exist. They supply the fallbacks for
		// the three perk preference slots.
		string d = dataNode.SelectSingleNode("default_1").Attributes.GetNamedItem("id").InnerText;
		RalnoTec.instance.setString("string_default_perk_1", d);

		d = dataNode.SelectSingleNode("default_2").Attributes.GetNamedItem("id").InnerText;
		RalnoTec.instance.setString("string_default_perk_2", d);

		d = dataNode.SelectSingleNode("default_3").Attributes.GetNamedItem("id").InnerText;
		RalnoTec.instance.setString("string_default_perk_3", d);
	}

	// =========== ECONOMY FUNCTIONS
	//
	private static bool _applyLockOption(bool pBool)
	{
		// Returns its input unchanged. Every loaded lock state and zone-beat flag passes through
		// here, so a change to this method alters all of them at once.
		return pBool;
	}
}
