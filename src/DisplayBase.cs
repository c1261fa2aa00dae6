/*
 * Base for text displays that redraw when the shared dispatcher fires EVENT_UPDATE_DISPLAY whose
 * value matches the subclass key from _updateValue. The constructor subscribes, stores the
 * tweener, then calls _init and _refresh in that order, so subclasses create their elements in
 * _init and read them in _refresh.
 */
using UnityEngine;
using System.Collections.Generic;
public class DisplayBase : Element 
{	
	public const string EVENT_UPDATE_DISPLAY = "EVENT_UPDATE_DISPLAY";
	
	protected bool _locked;
	protected WMTweener _tween;
	public DisplayBase(Dictionary<string, object> pDict, WMTweener pTween):base(pDict)
	{
		_locked = false;
		_addEventListeners();
		_tween = pTween;
		_init(pDict);
		_refresh();
	}
	protected virtual void _init(Dictionary<string, object> pDict)
	{
		
	}
	public override void dispose()
	{	
		_tween = null;
		_removeEventListeners();
		base.dispose();
	}
	
	protected virtual string _updateValue(){return string.Empty;}
	protected virtual void _addEventListeners()
	{
		RalnoTec.instance.dispatcher.addEventListener(EVENT_UPDATE_DISPLAY, _onEventUpdateDisplay);
	}
	protected virtual void _removeEventListeners()
	{
		RalnoTec.instance.dispatcher.removeEventListener(EVENT_UPDATE_DISPLAY, _onEventUpdateDisplay);
	}
	protected void _onEventUpdateDisplay(WMEvent pEvent)
	{
		if(_locked)
		{
			return;
		}
		
		if(System.Convert.ToString(pEvent.data["value"]) == _updateValue())
		{
			_refresh();
		}
	}	
	protected virtual void _refresh(){}
	/// <summary>
	/// Events arriving while locked are dropped and doUnlock does not redraw, so a change made in
	/// between appears only on the next matching event.
	/// </summary>
	public void doLock()
	{
		_locked = true;
	}
	public void doUnlock()
	{
		_locked = false;
	}
}
