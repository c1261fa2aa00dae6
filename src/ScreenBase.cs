/*
 * Base for UI containers that move through the IN, OPEN and CLOSE states. The constructor builds
 * the element, subscribes to the viewport-resize event, attaches a collider and lets subclasses
 * build content through _buildScreen. It then enters IN, which plays a sound and by default passes
 * straight to OPEN. Each update advances the tweener, runs the hook for the current state and then
 * the base element update. Closing ends by setting the delete flag, which WMScreenManager checks
 * after each update to dispose the screen and drop it from its list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/**
 * A screen serves as a foundational container of ui items.
 * Use them in 'segments' to transition into new screens
 * and receive flow events.
 *
 * Accessible via RalnoTec.screen.openScreen(id, pushToTop, params)
 **/
public class ScreenBase : Element {

    /** Screen properties **/
    protected WMTweener _tween;

    protected string _id;
    protected SCREEN_STATE _state;
    protected bool _isOnTop;

/*****************************************************
 * INITIALIZATION & DISPOSAL
 *****************************************************/
    //// Create a screen, build all attached elements //
    public ScreenBase(Dictionary<String, object> pDict) : base(pDict) {
        // A missing "id" key throws here, but WMScreenManager fills that key in every branch
        // before it creates a screen.
        _id = Convert.ToString(pDict["id"]);

        _root.layer = 8;

        _isOnTop = false;
        _tween = new WMTweener();

        ///  Handle events /////
        _addEventListeners();

        /// Add a 3d screen wrapper /////
        BoxCollider wrapper = _root.AddComponent<BoxCollider>();
        wrapper.size = new Vector3(100, 100, 1);
        wrapper.center = new Vector3(0, 0, 8);

        // Overrides run before any subclass constructor body, so fields a subclass sets in that
        // body are not yet assigned here.
        _buildScreen(pDict);

        // Resetting to NONE just before the call keeps the early return in _setState from skipping
        // the entry into IN.
        _state = SCREEN_STATE.NONE;
        _setState(SCREEN_STATE.IN);

        render();
        renderChildren();
    }

    //// Clean up & destroy screen
    public override void dispose() {

        _tween.dispose();
        _tween = null;

        // Unsubscribing stops the dispatcher from calling _onEventViewportResize on a disposed
        // screen. Removal matches because a delegate made from the same method on the same
        // instance compares equal.
        _removeEventListeners();

        base.dispose();
    }

    #region Getters & Setters
    public System.String id { get { return _id; } }

    public SCREEN_STATE state {
        get { return _state; }
        set { _setState(value); }
    }

    public System.Boolean isOnTop {
        get { return _isOnTop; }
        set { _isOnTop = value; }
    }
    #endregion

/*****************************************************
 * View & Action
 *****************************************************/
    /// DATA :: Setup all attached elements //
    protected virtual void _buildScreen(Dictionary<String, object> pDict) {}

    /// VIEWS :: Default event for viewport resizing //
    protected virtual void _onViewportResize() {}

/*****************************************************
 * OPEN & CLOSE
 *****************************************************/
    //// Start - open the screen
    protected virtual void _openScreen() {
        // The default open has no animation and completes at once, so the constructor leaves the
        // screen in OPEN.
        _onOpenComplete();
    }

    protected virtual void _onScreenOpen() {}

    //// Close the screen
    protected virtual void _closeScreen() {
        _onCloseComplete();
    }

/*****************************************************
 * LOOP
 *****************************************************/
    //// Update opening animation ///
    protected virtual void _updateIn(float dt) {}

    //// Update during screen open ///
    protected virtual void _updateOpen(float dt) {}

    //// Update during close animation ///
    protected virtual void _updateClose(float dt) {}

/*****************************************************
 * PROGRESSION
 *****************************************************/
    protected virtual void _onOpenComplete(params System.Object[] pParams) {
        _setState(SCREEN_STATE.OPEN);
    }

    protected virtual void _onCloseComplete(params System.Object[] pParams) {
        // This only flags the screen. WMScreenManager.update disposes it and removes it from the
        // open list on its next pass.
        _doDelete = true;
    }

    protected void _dispatchFlowEvent(String pEvent) {
        RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", "id", pEvent));
    }

    protected virtual void _setState(SCREEN_STATE pState) {
        // Setting the current state again does nothing, so each entry action runs once per change.
        if(_state == pState) return;
        _state = pState;

        switch(_state) {
            case SCREEN_STATE.IN:
                RalnoTec.instance.sound.playClip("ui_woosh_big");
                _openScreen();
                break;
            case SCREEN_STATE.OPEN:
                _onScreenOpen();
                break;
            case SCREEN_STATE.CLOSE:
                _closeScreen();
                break;
        }
    }

/*****************************************************
 * MAIN LOOP
 *****************************************************/
    //// Update screen ///
    public override void update(float dt) {
        _tween.update(dt);

        switch(_state) {
            case SCREEN_STATE.IN:
                _updateIn(dt);
                break;
            case SCREEN_STATE.OPEN:
                _updateOpen(dt);
                break;
            case SCREEN_STATE.CLOSE:
                _updateClose(dt);
                break;
        }

        base.update(dt);
    }

    public override Element addElement(Element pElement) {
        base.addElement(pElement);

        // Children take the screen's layer, which the constructor set to 8.
        pElement.root.layer = root.layer;

        return pElement;
    }

/*****************************************************
 * EVENT HANDLING
 *****************************************************/
	protected virtual void _addEventListeners() {
		RalnoTec.instance.dispatcher.addEventListener("event_viwport_resize", _onEventViewportResize);
	}

	protected virtual void _removeEventListeners() {
		RalnoTec.instance.dispatcher.removeEventListener("event_viwport_resize", _onEventViewportResize);
	}

	private void _onEventViewportResize(WMEvent pEvent) {
		_onViewportResize();
	}
}
