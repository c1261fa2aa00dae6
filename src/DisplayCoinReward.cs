/*
 * Text display for int_coin_reward, redrawn whenever that key is announced.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisplayCoinReward : DisplayBase
{
	private TextElement _text;
	
	public DisplayCoinReward(Dictionary<string, object> pDict, WMTweener pTween):base(pDict, pTween)
	{
	}
	
	protected override void _init(Dictionary<string, object> pDict)
	{
		_text = addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", string.Empty))) as TextElement;
	}
	
	public override void dispose()
	{
		_text = null;
		base.dispose();
	}

	protected override string _updateValue()
	{
		return "int_coin_reward";
	}

	protected override void _refresh()
	{
		// The n0 format adds group separators and drops decimals by the current culture, so 12500
		// shows as 12,500 under en-US.
		_text.setText(string.Format("{0:n0}", RalnoTec.instance.getInt("int_coin_reward")));
	}
}
