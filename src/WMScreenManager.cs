using UnityEngine;
using System.Collections.Generic;
using System;

public class WMScreenManager {

	/** Collection of known screen classes **/
	private Dictionary<String, Type> _screenList;

	/** Queried instances of screens **/
	private List<ScreenBase> _openScreens;


	public WMScreenManager() {
		_screenList = new Dictionary<String, Type>();
		_openScreens = new List<ScreenBase>();
	}

/*****************************************************
 * SCREEN COMMANDS
 *****************************************************/
	/** Add a screen class to collection of known screens **/
	public void addScreen(string pId, Type pClassName) {
		// Registering the same id twice keeps the first type.
		if(_screenList.ContainsKey(pId)) return;
		_screenList.Add(pId, pClassName);
	}

	/**
	 * Open a screen that is know, passing along optional paramters
	 * @param pScreen = String to search for in known screens collection
	 * @param pPushToTop = bool - when false screen opens behind others
	 * @param pDict = optional params for new screen instance
	 **/
	public void openScreen(string pId, bool pPushToTop = true, Dictionary<string, object> pDict = null) {
		/// If already open, just push to top ///
		/// dont worry about setting params ///
		foreach(ScreenBase screen in _openScreens) {
			// An id that is already open is never created twice, and the new pDict is ignored.
			if(screen.id == pId) {
				if(pPushToTop) {
                    _pushScreenToTop(screen);
                }
				return;
			}
		}

		/// Lookup screen 
		ScreenBase newScreen = _generateScreen(pId, pDict);
		// Unknown ids create nothing, but the layout still runs.
		if(newScreen != null) {
			if(pPushToTop) {
                _pushScreenToTop(newScreen);
			}
			else {
				// Index 0 is the bottom of the stack; the last entry is the top.
				_openScreens.Insert(0, newScreen);
			}
		}

        _layoutScreens();
	}

    private void _pushScreenToTop(ScreenBase s) {
        _openScreens.Remove(s);
        _openScreens.Add(s);

        _layoutScreens();
    }

    private void _layoutScreens() {
        int max = _openScreens.Count - 1;
		for(int i = 0; i < _openScreens.Count; i++) {
			// Higher in the stack means lower z. With 3 screens, z is 20, 10 and 0 from bottom to
			// top.
			_openScreens[i].pos.z = (max - i) * 10;
            _openScreens[i].render();
			_openScreens[i].isOnTop = false;
		}
		if(_openScreens.Count > 0) _openScreens[_openScreens.Count-1].isOnTop = true;

    }

	/**
	 * Close all screens, open specified screen - screen is inserted at top
	 * @param pId = String to search for in known screen collection and to compare to when closing
	 * @param pDoClose = bool - when false closes instantly instead of using closing animation
	 **/
	public void changeScreenTo(string pId, bool pDoClose = true) {
		foreach(ScreenBase screen in _openScreens) {
			if(screen.id != pId) {
				// The target screen is skipped, so if it is already open it stays open and is
				// brought to the top.
				if(pDoClose) 	screen.state = SCREEN_STATE.CLOSE;
				else 			screen.doDelete = true;
			} 
		}

		openScreen(pId);
	}

	/**
	 * Close specific screen from open screens
	 * @param pId = String to match and close
	 * @param pDoClose = bool - when false closes instantly instead of using closing animation
	 **/
	public void closeScreen(string pId, bool pDoClose = true) {
		// Every open screen with a matching id is affected.
		foreach(ScreenBase screen in _openScreens) {
			if(screen.id == pId) {
				if(pDoClose) 	screen.state = SCREEN_STATE.CLOSE;
				else 			screen.doDelete = true;
			} 
		}
	}

	/**
	 * Check if a screen with param id is open
	 * @param pId = String to match and check
	 **/
	public bool isScreenOpen(string pId) {
		bool result = false;
		foreach(ScreenBase screen in _openScreens) {
			if(screen.id == pId) {
				result = true;
				break;
			} 
		}
		return result;
	}

/*****************************************************
 * INTERNAL HELPER METHODS
 *****************************************************/
 	private ScreenBase _generateScreen(string pId, Dictionary<String, object> pDict) {
		if(!_screenList.ContainsKey(pId)) {
            Debug.Log("[WMScreenManager](_generateScreen) No screen named '" + pId + "'!");
            return null;
        }

        /// Check existance of params and screen id ///
		if(pDict == null) {
            // The id is always forced to match the registered key, whatever the caller supplied.
            pDict = WMUtils.dictionaryFromStringsandValues("id", pId);
        }
        // If id exists, overwrite it
        else if(pDict.ContainsKey("id")) pDict["id"] = pId;
        // If not id at all, add it
        else pDict.Add("id", pId);

		/// Dynamically create an instance of a Type ///
        ScreenBase newScreen = Activator.CreateInstance(_screenList[pId], new object[] {pDict}) as ScreenBase;
		// The registered type must take a single dictionary argument and derive from ScreenBase;
		// otherwise creation fails here.
		newScreen.root.transform.parent = (RalnoTec.instance.getObject("object_ui_content") as GameObject).transform;

		return newScreen;
	}

/*****************************************************
 * UTILITY
 *****************************************************/
    public void update(float dt) {
        /// Do not use foreach!
        for(int i=_openScreens.Count-1; i>=0; --i) {
            // The loop runs in reverse, so RemoveAt doesn't skip the next screen, and screens may
            // be removed while updates are running.
            _openScreens[i].update(dt);

            /// Close, dispose, and remove screens from open list as needed ///
            if(_openScreens[i].doDelete) {
                _openScreens[i].dispose();
                _openScreens.RemoveAt(i);

                _layoutScreens();
            }
        }
    }

    public List<ScreenBase> getOpenScreens() {
        // This returns the live list, so callers that change it change the manager's stack.
        return _openScreens;
    }

}
