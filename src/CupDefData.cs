/*
 * Lockable cup definition with a name, a data root and its tracks keyed by string; the constructor
 * stores id and lock state again beside the base.
 */
using System.Collections.Generic;
using LitJson;

public class CupDefData : LockableDefData
{
	private string _name;
	private string _dataRoot;
	private Dictionary<string, TrackDefData> _cups;
	
	public CupDefData(string pId, string pName, string pDataRoot, Dictionary<string, TrackDefData> pCups, bool pLocked):base(pId, pLocked)
	{
		_id = pId;
		_name = pName;
		_dataRoot = pDataRoot;
		_cups = pCups;
		_locked = pLocked;
	}
	public string name
	{
		get{return _name;}
	}
	public string dataRoot
	{
		get{return _dataRoot;}
	}
	public Dictionary<string, TrackDefData> cups
	{
		get{return _cups;}
	}
}
