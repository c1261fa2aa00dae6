using System.Collections.Generic;

/// <summary>
/// Missile hits and falls off the track this race, shown and popped like the boost count.
/// </summary>
public class DisplayDeaths : DisplayBoosts
{
	public DisplayDeaths(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}

	protected override string _updateValue()
	{
		return "int_deaths";
	}
}
