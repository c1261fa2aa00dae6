using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chosen car's stats from object_stats: each line shows the car's base value and, when the
/// perks add to it, the bonus.
/// </summary>
public class DisplayStatInfo : DisplayBase
{
	private TextElement _text;
	
	public DisplayStatInfo(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "text", string.Empty, "scale", 0.6f))) as TextElement;
		_text.setAnchor(TextAnchor.MiddleLeft);
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "object_stats";
	}

	protected override void _refresh()
	{
		StatsData stats = RalnoTec.instance.getObject(_updateValue()) as StatsData;
		_text.setText("Speed " + _stat(stats.baseSpeed, stats.speed) + "\nAcceleration " + _stat(stats.baseAcceleration, stats.acceleration) + "\nJump " + _stat(stats.baseJump, stats.jump) + "\nBoost " + _stat(stats.baseBoost, stats.boost));
	}

	private string _stat(float pBase, float pBonus)
	{
		return pBonus > 0 ? pBase + " +" + pBonus : pBase.ToString();
	}
}
