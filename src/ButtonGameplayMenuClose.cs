/*
 * Button whose click runs the flow that closes the gameplay menu again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonGameplayMenuClose : ButtonBase
{
	public ButtonGameplayMenuClose(WMTweener pTween, Dictionary<string, object> pDict):base(pTween, pDict)
	{
	}
	
	protected override string _CLICK_FLOW()
	{
		return "flow_close_gameplay_menu";
	}
}
