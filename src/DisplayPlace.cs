/*
 * Shows the race place read from RalnoTec as a number with its English suffix, centred.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's place in the race as "1st", "2nd" and so on.
/// </summary>
public class DisplayPlace : DisplayBase
{
	private TextElement _text;
	
	public DisplayPlace(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", string.Empty))) as TextElement;
		_text.setAnchor(TextAnchor.MiddleCenter);
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "int_placement";
	}

	protected override void _refresh()
	{
		int place = RalnoTec.instance.getInt(_updateValue());
		// The values 1, 2 and 3 take st, nd and rd, and every other number takes th, so 4 gives
		// 4th and 12 gives 12th.
		_text.setText(place + (place == 1 ? "st" : place == 2 ? "nd" : place == 3 ? "rd" : "th"));
	}
}
