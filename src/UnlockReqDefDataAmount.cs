/// <summary>
/// Unlock requirement with an integer amount the stored value must reach.
/// </summary>
public class UnlockReqDefDataAmount : UnlockReqDefData
{
	private int _amount;
		
	public UnlockReqDefDataAmount(string pId, REQUIREMENT pType, int pAmount):base(pId, pType)
	{
		_amount = pAmount;
	}
	
	public int amount
	{
		get {return _amount;}
	}
}
