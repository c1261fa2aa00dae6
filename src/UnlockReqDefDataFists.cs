/// <summary>
/// Unlock requirement that adds an integer amount to the base id, type and target.
/// </summary>
public class UnlockReqDefDataFists : UnlockReqDefData
{
	private int _amount;

	public UnlockReqDefDataFists(string pId, REQUIREMENT pType, int pAmount):base(pId, pType)
	{
		_amount = pAmount;
	}
	
	public int amount
	{
		get {return _amount;}
	}
}
