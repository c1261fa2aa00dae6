/*
 * Lockable perk definition with name, subtitle, description, stat list and a car id string; its
 * analytic logs a perk purchase game action under its name.
 */
using System.Collections.Generic;
using LitJson;

public class PerkDefData : LockableDefData
{
	private string _name;
	private List<StatDefData> _stats;
	private string _subtitle;
	private string _description;
	private string _carId;
	
	/// <summary>
	/// Parameter order differs from field order: subtitle comes before stats, and description comes
	/// after them.
	/// </summary>
	public PerkDefData(string pId, string pName, string pSubtitle, List<StatDefData> pStats, string pDescription, string pCarId, bool pLocked):base(pId, pLocked)
	{
		_name = pName;
		_subtitle = pSubtitle;
		_stats = pStats;
		_description = pDescription;
		_carId = pCarId;
	}
	public string name
	{
		get{return _name;}
	}
	public string subtitle
	{
		get{return _subtitle;}
	}
	public List<StatDefData> stats
	{
		get{return _stats;}
	}
	public string carId
	{
		get {return _carId;}
	}
	public string description
	{
		get {return _description;}
	}
	
	public override void logDMOAnalytic ()
	{
		DataLogger.logGameAction("purchase perk", _name, "item unlocked");
	}
}
