/// <summary>
/// Read-only stat record with a type string, a float amount and an optional extra string.
/// </summary>
public class StatDefData
{
	private string _type;
	private float _amount;
	private string _extra;
	
	public StatDefData(string pType, float pAmount, string pExtra = "")
	{
		_type = pType;
		_amount = pAmount;
		_extra = pExtra;
	}
	
	public string type
	{
		get {return _type;}
	}	
	public float amount
	{
		get {return _amount;}
	}
	public string extra
	{
		get {return _extra;}
	}
}
