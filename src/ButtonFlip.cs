/*
 * Lock button whose over, out and down visuals are suppressed and whose return-up redraws the up
 * state; swapChildren sets every child's z to -0.25 times pMult, so -1 gives 0.25.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonFlip : ButtonLock
{
	public ButtonFlip(WMTweener pTween, Dictionary<string, object> pDict):base(pTween, pDict){}
	
	protected override void _renderOver() {}
	protected override void _renderOut() {}
	protected override void _renderDown() {}
	protected override void _renderReturnUp(){_renderUp();}
	
	public void swapChildren(float pMult)
	{
		foreach (Element el in _children)
		{
			el.pos.z = -0.25f * pMult;
		}
	}
}
