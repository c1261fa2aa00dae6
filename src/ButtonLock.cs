/*
 * Button that can carry a lock graphic; clearing locked shrinks that graphic to zero scale over
 * 0.1 seconds, then enables the button and removes the graphic.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonLock : ButtonBase
{
	private Element _lockElement;
	protected bool _locked;	
	
	public ButtonLock(WMTweener pTween, Dictionary<string, object> pDict):base(pTween, pDict){}
	public bool locked
	{
		get {return _locked;}
		// Setting true only stores the flag; without a lock element, clearing it enables the
		// button at once.
		set 
		{ 
			_locked = value;
			if(!_locked && _lockElement != null)
			{
				_tween.tween(_lockElement.renderable, 0.1f, WMTweener.tweenDict("scaleX", 0f, "scaleY", 0f), true, "quad", 0.0f, "def").onComplete(_onUnlockComplete);
			}
			else if(!_locked)
			{
				_onUnlockComplete();
			}
		}
	}
	private void _onUnlockComplete(params object[] pParams)
	{
		enable();
		if(_lockElement != null)
		{
			removeElement(_lockElement, true);
			_lockElement = null;
		}
	}
	
	public void setLockElement(Element pElement)
	{
		_lockElement = addElement(pElement);
	}
}
