using System.Collections.Generic;

/// <summary>
/// Coins collected this race, shown and popped like the boost count.
/// </summary>
public class DisplayCoins : DisplayBoosts
{
	public DisplayCoins(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}

	protected override string _updateValue()
	{
		return "int_coins";
	}
}
