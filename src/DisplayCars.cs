/*
 * Text display reading "Cars N" from the int_cars value, redrawn whenever that key is announced.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayCars : DisplayBase
{
	private TextElement _text;	
	
	public DisplayCars(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		TextAnchor anchor = TextAnchor.MiddleCenter;
		if(pDict.ContainsKey("anchor"))
		{
			// An optional anchor entry is unboxed as int and cast to TextAnchor; without it the
			// text is centered.
			anchor = (TextAnchor)((int)pDict["anchor"]);
		}
		// The "Cars 0" placeholder is replaced at once by the base constructor's _refresh.
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", "Cars 0", "anchor", anchor))) as TextElement;
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "int_cars";
	}
	
	protected override void _refresh()
	{
		_text.setText("Cars " + RalnoTec.instance.getInt(_updateValue()));
	}
}
