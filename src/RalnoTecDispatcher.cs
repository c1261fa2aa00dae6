/*
 * Routes events by string id to their listeners. WMEventDispatcher keeps one WMEventTracker per
 * id, creating it on the first add and disposing and dropping it once its last listener is
 * removed. Each tracker holds its listeners twice: as a multicast delegate that dispatchEvent
 * invokes, and as a list that isEmpty counts and dispose walks to unsubscribe each one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WMEventDispatcher  {

	public WMEventDispatcher() {
		_trackers = new Dictionary<System.String, WMEventTracker>();
	}

	public delegate void EventDelegate(WMEvent pEvent);

	/** DATA **/
	private Dictionary<System.String, WMEventTracker> _trackers;

	public void addEventListener(System.String pEventId, EventDelegate pListener) {
		// Trackers are created lazily. Adding the same listener twice makes two entries, so it
		// runs twice per dispatch and needs two removals.
		if( !_trackers.ContainsKey(pEventId) ) _trackers.Add(pEventId, new WMEventTracker());
		_trackers[pEventId].addEventListener(pListener);
	}

	public void removeEventListener(System.String pEventId, EventDelegate pListener) {
		if( !_trackers.ContainsKey(pEventId) ) {
			Debug.Log("[WMEventDispatcher](removeEventListener) " + pEventId + " doesn't exist!");
			return;
		}
		_trackers[pEventId].removeEventListener(pListener);
		if(_trackers[pEventId].isEmpty()) {
			_trackers[pEventId].dispose();
			_trackers.Remove(pEventId);
		}
	}

	public void dispatchEvent(WMEvent pEvent) {
		// An id with no listeners is ignored quietly, while a null event throws here when eventId
		// is read.
		if( !_trackers.ContainsKey(pEvent.eventId)) return;
		_trackers[pEvent.eventId].dispatchEvent(pEvent);
	}


	public void dispose() {
		foreach(WMEventTracker tracker in _trackers.Values) {
			tracker.dispose();
		}
		_trackers.Clear();
		_trackers = null;
	}
}


public class WMEventTracker {

	/** DATA **/
	private WMEventDispatcher.EventDelegate _event;
	private List<WMEventDispatcher.EventDelegate> _list;

	public WMEventTracker() {
		_event = null;
		_list = new List<WMEventDispatcher.EventDelegate>();
	}

	public void addEventListener(WMEventDispatcher.EventDelegate pListener) {
		_event += pListener;
		_list.Add(pListener);
	}

	public void removeEventListener(WMEventDispatcher.EventDelegate pListener) {
		// The delegate drops the last copy of the listener, and the loop drops the last copy from _list.
		_event -= pListener;
		int i = _list.Count;
		while(i > 0) {
			i--;
			if(_list[i] == pListener) {
				_list.RemoveAt(i);
				break;
			}
		}		
	}

	public void dispatchEvent(WMEvent pEvent) {
		// The delegate is read once and then invoked, so a listener that unsubscribes during the
		// call still lets every listener subscribed at the start run.
		if(_event != null) _event(pEvent);
	}

	public bool isEmpty() {
		return _list.Count < 1;
	}

	public void dispose() {
		int i = _list.Count;
		while (i > 0) {
			i--;
			_event -= _list[i];
			_list.RemoveAt(i);
		}
		_list = null;
		_event = null;
	}
}
