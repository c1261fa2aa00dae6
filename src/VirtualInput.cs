using UnityEngine;
using System.Collections.Generic;

/** This is a base class for interactive pieces of ui.
	Examples: buttons, switches, sliders **/
public class VirtualInput : Element {

	/** Interactive properties ///
	 * Data
	 * Used to limit when a VirtualInput is handling input events. **/
	private WMRect _rect;

	/** Data
	 * Unique ID for managing an input based on different rules or debugging **/
	private string _id;

	/** State
	 * When true, virtual input is actualy handling user input **/
	private bool _active;

	/** State
	 * When true, the _rect is being touched/pressed by current event **/
	private bool _hasTouch;

    /** State
     * When false the virtual input is ignored **/
    private bool _enabled;

    /** Utility
     * Handle animations and other actions
     **/
    private WMTweener _tween;

    /** Utility
     * Store the initial scale of element for default behavior
     **/
    private WMPoint _baseScale;






	/// <summary>
	/// The tweener comes from the owner, which keeps ownership of it; dispose only drops this
	/// reference.
	/// </summary>
	public VirtualInput(string pId, Dictionary<string, object> pDict, WMTweener pTweener): base(pDict) {

		_tween = pTweener;

		/// Setup redundant elements
		_id = pId;

		_rect = new WMRect(0, 0, 0, 0);
		_enabled = true;
		_active = false;
		_hasTouch = false;

        /// Set base transform values
        _baseScale = new WMPoint(_render.scaleX, _render.scaleY, _render.scaleZ);

        /// Initial rect settings
		_rebuildRect(_rootBounds.x, _rootBounds.y);

		// Called last, so subclass setup sees the rect and base scale already in place.
		_defaultInit();
	}

    public override void dispose() {
        _rect = null;
        _tween = null;

        base.dispose();
    }


/*****************************************************
 * HELPERS
 *****************************************************/
 	/** Update the rect, return if event is contained **/
	void _rebuildRect(float pW, float pH) {

		// -1 means "keep the current size", so calling the update again only re-centres the rect
		// on the transform.
		if(pW != -1) _rect.width = pW;
		if(pH != -1) _rect.height = pH;

		// The rect is centred on the transform. Y is negated because the rect's y grows downward
		// while world y grows upward.
		_rect.toXY(_rootTransform.position.x - _rect.width * 0.5f, -_rootTransform.position.y - _rect.height * 0.5f);
	}

	public void setCustomRectSize(float pW, float pH) {
		_rebuildRect(pW, pH);
	}

/*****************************************************
 * LOOP
 *****************************************************/
	public override void update(float dt) {
		base.update(dt);

        // A disabled input keeps its last _active value and sends no release until it is enabled
        // again.
        if(!_enabled) return;

		/// Rebuild rect (in event new positional data available) ///
		_rebuildRect(-1, -1);

		////// Determine if input is colliding with rect //////
        _hasTouch = false;
        foreach(WMPointer pointer in RalnoTec.instance.input.multiTouch.Values) {
			// Each pointer is projected to this input's own depth before the rect test.
			if(_rect.containsWMPoint(pointer.viewportAtZ(_pos.z))) {
				_hasTouch = true;
                // Every pointer inside the rect is marked consumed, even when several inputs
                // overlap.
                pointer.consumed = true;
            }
		}

		/// Touching down ///
		if(_hasTouch && (!_active)) {
			// The virtual id is reported only on the touch-down and release edges, not on every
			// frame the touch is held.
			RalnoTec.instance.input.setVirtual(_id, true);
		}
		/// Released finger ///
		else if((!_hasTouch) && _active) {
			RalnoTec.instance.input.setVirtual(_id, false);
		}

		///// Automated behaviors based on collision /////
		_defaultBehavior(dt);
		
		// Must run after _defaultBehavior, which compares _hasTouch with the previous frame's
		// _active to find those edges.
		_active = _hasTouch;
	}

/*****************************************************
 * HELPERS
 *****************************************************/

    public bool enabled {
        set { _enabled = value; }
        get { return _enabled; }
    }

	/***** Default Behavior *****/
	protected virtual void _defaultInit() {}

	protected virtual void _defaultBehavior(float dt) {
		if(_hasTouch && (!_active)) {
            // On press, the element grows to 110% of its base scale over 0.1 s; on release, it
            // returns to base scale.
            _tween.tween(_render, 0.1f, WMTweener.tweenDict(
                "scaleX", 1.1f*_baseScale.x,
                "scaleY", 1.1f*_baseScale.y,
                "scaleZ", 1.1f*_baseScale.z
            ));
		}
		else if((!_hasTouch) && _active) {
            _tween.tween(_render, 0.1f, WMTweener.tweenDict(
                "scaleX", _baseScale.x,
                "scaleY", _baseScale.y,
                "scaleZ", _baseScale.z
            ));
		}
	}

    public void setScale(float pX, float pY, float pZ = 1) {
        // Updates the base scale as well, so the press tween scales from the new size.
        _baseScale.to(pX, pY, pZ);
        _render.scaleX = _baseScale.x;
        _render.scaleY = _baseScale.y;
        _render.scaleZ = _baseScale.z;
    }
}
