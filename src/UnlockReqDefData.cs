/// <summary>
/// Unlock requirement whose targetId is the DataCloud key to check: FISTS prefixes int_fists_,
/// UNLOCKED prefixes bool_locked_, and other types use the id unchanged.
/// </summary>
public class UnlockReqDefData
{
	private string _id;
	private string _targetId;
	private REQUIREMENT _type;
	
	public UnlockReqDefData(string pId, REQUIREMENT pType)
	{
		_id = pId;
		_type = pType;
		_targetId = string.Empty;
		
		switch(_type)
		{
			case REQUIREMENT.FISTS:
				_targetId = "int_fists_";
				break;
			case REQUIREMENT.UNLOCKED:
				_targetId = "bool_locked_";
				break;
		}
		
		_targetId += _id;
	}
	public string id
	{
		get{return _id;}
	}
	public string targetId
	{
		get{return _targetId;}
	}
	public REQUIREMENT type
	{
		get{return _type;}
	}
}
