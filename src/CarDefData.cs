/*
 * Lockable kart definition holding a display name and a stat list; its analytic logs a kart
 * purchase game action under that name.
 */
using System.Collections.Generic;
using LitJson;

public class CarDefData : LockableDefData
{
	private string _name;
	private List<StatDefData> _stats;
	
	public CarDefData(string pId, string pName, List<StatDefData> pStats, bool pLocked):base(pId, pLocked)
	{
		_name = pName;
		_stats = pStats;
	}
	public string name
	{
		get{return _name;}
	}
	public List<StatDefData> stats
	{
		get{return _stats;}
	}
	
	public override void logDMOAnalytic()
	{
		DataLogger.logGameAction("purchase kart", _name, "item unlocked");
	}
}
