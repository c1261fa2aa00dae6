/*
 * Button whose click runs the flow that opens the gameplay menu.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonGameplayMenu : ButtonBase
{
	public ButtonGameplayMenu(WMTweener pTween, Dictionary<string, object> pDict):base(pTween, pDict)
	{
	}
	
	protected override string _CLICK_FLOW()
	{
		return "flow_open_gameplay_menu";
	}
}
