/*
 * Button with all four state render hooks overridden as empty, so over, out, down and return-up
 * draw nothing here.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonNoTween : ButtonBase
{
	public ButtonNoTween(WMTweener pTween, Dictionary<string, object> pDict):base(pTween, pDict){}
	
	protected override void _renderOver() {}
	protected override void _renderOut() {}
	protected override void _renderDown() {}
	protected override void _renderReturnUp() {}
}
