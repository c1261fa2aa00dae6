/*
 * Shows the loading fraction from RalnoTec as a whole-number percentage, centred.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene loading progress; float_load_progress runs from 0 to 1 and shows as a percentage.
/// </summary>
public class DisplayProgress : DisplayBase
{
	private TextElement _text;
	
	public DisplayProgress(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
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
		return "float_load_progress";
	}

	protected override void _refresh()
	{
		// The cast truncates, so 0.999 shows Loading 99% and only a full 1 shows 100%.
		_text.setText("Loading " + (int)(RalnoTec.instance.getFloat(_updateValue()) * 100f) + "%");
	}
}
