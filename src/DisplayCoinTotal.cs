/*
 * Shows the saved coin total from DataCloud as text with digit grouping, with the font, anchor and
 * sorting order taken from the optional font, anchor and order keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved coin total. DataCloud reports its changes as EVENT_UPDATE_UNLOCK, so that is the
/// event listened for.
/// </summary>
public class DisplayCoinTotal : DisplayBase
{
	private TextElement _text;
	
	public DisplayCoinTotal(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		string font = pDict.ContainsKey("font") ? (string)pDict["font"] : "XDBlue_BigMacca";
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/" + font, "text", string.Empty))) as TextElement;
		if(pDict.ContainsKey("anchor"))
		{
			// The anchor is unboxed as an int, so a value stored as any other type throws here.
			_text.setAnchor((TextAnchor)((int)pDict["anchor"]));
		}
		if(pDict.ContainsKey("order"))
		{
			_text.setSortingOrder((int)pDict["order"]);
		}
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override void _addEventListeners()
	{
		RalnoTec.instance.dispatcher.addEventListener("EVENT_UPDATE_UNLOCK", _onEventUpdateDisplay);
	}

	protected override void _removeEventListeners()
	{
		RalnoTec.instance.dispatcher.removeEventListener("EVENT_UPDATE_UNLOCK", _onEventUpdateDisplay);
	}

	protected override string _updateValue()
	{
		return "int_total_coins";
	}

	protected override void _refresh()
	{
		// The n0 format groups digits and drops decimals in the current culture, so 12345 gives
		// 12,345 under en-US.
		_text.setText(string.Format("{0:n0}", DataCloud.instance.getInt("int_total_coins")));
	}
}
