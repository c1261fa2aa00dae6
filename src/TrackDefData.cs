/*
 * Lockable track definition holding name, race type parsed from its string, scene, data, AI
 * entrants and fist requirements. Setting fistsEarned saves int_fists_<id> and, except for the two
 * cup ids, shifts a per-scene total by the change. Boost, coin-collect and missile tracks update
 * int_chal_fist_<scene>, while race and elimination tracks update int_race_fist_<scene>.
 */
using System.Collections.Generic;
using LitJson;

public class TrackDefData : LockableDefData
{
	private string _name;
	private RACE_TYPE _type;
	private string _scene;
	private string _data;
	private List<AIDefData> _ai;
	private List<int> _fistsReq;
	private int _fistsEarned;
	
	public TrackDefData(string pId, string pName, string pType, string pScene, string pData, bool pLocked, List<AIDefData> pAI, List<int> pFistsReq, int pFistsEarned = 0):base(pId, pLocked)
	{
		_name = pName;
		// _type and _scene must be set before the fistsEarned assignment, because its setter picks
		// the total by type and builds the key from the scene.
		_type = ConstantsGameplay.xmlStringToRaceType(pType);
		_scene = pScene;
		_data = pData;
		_fistsReq = pFistsReq;
		fistsEarned = pFistsEarned; // Need to call setter to mark off challenges correctly
		
		// A null AI list becomes an empty one, so ai is never null after construction.
		if(pAI != null)
		{
			_ai = pAI;												
		}
		else
		{
			_ai = new List<AIDefData>();
		}
	}
	public string name
	{
		get{return _name;}
	}
	public RACE_TYPE type
	{
		get{return _type;}
	}
	public string scene
	{
		get{return _scene;}
	}
	public string data
	{
		get{return _data;}
	}
	public List<AIDefData> ai
	{
		get{return _ai;}
	}
	public List<int> fistsReq
	{
		get{return _fistsReq;}
	}
	public int fistsEarned
	{
		get{return _fistsEarned;}
		set {
			
			if (_id != "id_cup_race" && _id != "id_cup_elim") {
				switch(_type) 
				{
					case RACE_TYPE.BOOST:
					case RACE_TYPE.COIN_COLLECT:
					case RACE_TYPE.MISSILE:
					{
						int totalChallenge = DataCloud.instance.getInt("int_chal_fist_" + ConstantsGameplay.sceneToXmlString(_scene));
						// Swaps the old count for the new one in the total, a negative old count
						// counting as 0: total 10, old 2, new 3 gives 11.
						totalChallenge -= System.Math.Max(_fistsEarned, 0);
						totalChallenge += value;
						DataCloud.instance.setInt("int_chal_fist_" + ConstantsGameplay.sceneToXmlString(_scene), totalChallenge);
						break;
					}
					
					case RACE_TYPE.RACE:
					case RACE_TYPE.ELIM:
					{
						int totalRace = DataCloud.instance.getInt("int_race_fist_" + ConstantsGameplay.sceneToXmlString(_scene));
						totalRace -= System.Math.Max(_fistsEarned, 0);
						totalRace += value;
						DataCloud.instance.setInt("int_race_fist_" + ConstantsGameplay.sceneToXmlString(_scene), totalRace);
						break;
					}
				}
			}
			_fistsEarned = value;
			DataCloud.instance.setInt("int_fists_" + _id, _fistsEarned);
		}
	}
}
