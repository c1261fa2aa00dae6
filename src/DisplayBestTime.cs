/*
 * Top-left text showing the best lap from RalnoTec's float_best_lap, redrawn whenever that key is
 * announced.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayBestTime : DisplayBase
{
	private TextElement _text;
	
	public DisplayBestTime(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/SpaceCowboyText", "text", string.Empty))) as TextElement;
		_text.setAnchor(TextAnchor.UpperLeft);
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "float_best_lap";
	}

	protected override void _refresh()
	{
		// A best lap of zero or less counts as none recorded, giving "Best Time: -"; otherwise the
		// float is formatted as a time string.
		string s = "-";
		if(RalnoTec.instance.getFloat("float_best_lap") > 0)
		{
			s = WMUtils.convertFloatToTimeString(RalnoTec.instance.getFloat("float_best_lap"));
		}
		_text.setText("Best Time: " + s);
	}
}
