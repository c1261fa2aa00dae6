/*
 * Carries an event id and an optional dictionary of named values that WMEventDispatcher routes by
 * that id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WMEvent  {

    private string _eventId;
    private Dictionary<String, System.Object> _data;

    /** A params approach available for easy key setting: 'id', '' **/
	public static WMEvent EventWithKeysAndObjects(System.String pId, params System.Object[] pParams) {
        Dictionary<String, System.Object> dict = new Dictionary<String, System.Object>();

        // Arguments are read as key, value pairs, so ("id", "menu") gives { id: menu }. An odd
        // count reads past the end, and a repeated or non-string key throws.
        for(int i = 0; i <= pParams.Length - 1; i+=2) {
            dict.Add((System.String)pParams[i], pParams[i+1]);
        }

        return new WMEvent(pId, dict);
    }

	public WMEvent(System.String pId, Dictionary<String, System.Object> pData = null) {
		_eventId = pId;
		_data = pData;
	}

    public System.String eventId    { get { return _eventId; } }
    public Dictionary<String, System.Object> data { get { return _data; } }
}
