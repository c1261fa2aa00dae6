using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The lap now being driven: int_laps counts the laps done, so the first lap shows "Lap 1".
/// </summary>
public class DisplayLaps : DisplayBase
{
	private TextElement _text;	
	
	public DisplayLaps(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		TextAnchor anchor = TextAnchor.MiddleCenter;
		if(pDict.ContainsKey("anchor"))
		{
			anchor = (TextAnchor)((int)pDict["anchor"]);
		}
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", "Lap 1", "anchor", anchor))) as TextElement;
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "int_laps";
	}
	
	protected override void _refresh()
	{
		_text.setText("Lap " + (RalnoTec.instance.getInt(_updateValue()) + 1));
	}
}
