/*
 * Turns pointer input into a button state machine (UP, OVER, DOWN) for an Element. Each state
 * plays a scale tween on its Renderable and dispatches an event through the button's own
 * dispatcher. The constructor subscribes to the shared input event and dispose unsubscribes, so
 * each live button tests every pointer event against its own hit rectangle. A release inside the
 * rectangle after a press counts as a click, which can also raise global flow and click events
 * named by overridable methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonBase : Element
{
	public static string OVER = "solterexBtnOver";
	public static string OUT = "solterexBtnOut";
	public static string UP = "solterexBtnUp";
	public static string DOWN = "solterexBtnDown";
	public static string CLICK = "solterexBtnClick";
	public static string DRAG = "solterexBtnDrag";
	public static string DROP = "solterexBtnDrop";
	public static string CANCEL_DRAG = "solterexBtnCancelDrag";

	protected WMTweener _tween;
	private WMRect _hitRect;
	private WMPoint _buttonScaleBase; // final scale is buttonScaleBase * element scale * tween scale
	private BUTTON_STATE _state;
	private WMEventDispatcher _dispatcher;
	private Dictionary<string, object> _dispatchData;

	private float _hitRectW;
	private float _hitRectH;
	private bool _containsInput;
	private bool _flagDragged;
	private bool _flagEnabled;

	public ButtonBase(WMTweener pTween, Dictionary<string, object> pDict) : base(pDict)
	{
		if(pDict != null && pDict.ContainsKey("dispatchData"))
		{
			_dispatchData = pDict["dispatchData"] as Dictionary<string, object>;
			// The caller's dictionary is changed in place so listeners can find the sender. It
			// must not already hold a "button" key, or Add throws.
			_dispatchData.Add("button", this);
		}
		else
		{
			_dispatchData = null;
		}

		_dispatcher = new WMEventDispatcher();
		_tween = pTween;
		_containsInput = false;
		_flagDragged = false;
		_flagEnabled = false;
		_state = BUTTON_STATE.UP;
		// _buttonScaleBase already exists here, because the base constructor's render call reaches
		// the applyRenderable override.
		enable();

		_buildHitBox();

		RalnoTec.instance.input.inputEvent += _onEventInput;
	}

	public override void dispose()
	{
		_tween = null;
		disable();
		RalnoTec.instance.input.inputEvent -= _onEventInput;
		_hitRect = null;
		_buttonScaleBase = null;
		_dispatcher.dispose();
		_dispatcher = null;
		_dispatchData = null;

		base.dispose();
	}

	public Dictionary<string, object> dispatchData
	{
		get{ return _dispatchData; }
	}

	public WMEventDispatcher dispatcher
	{
		get{ return _dispatcher; }
	}

	public WMPoint buttonBaseScale
	{
		get{ return _buttonScaleBase; }
	}

	public bool containsInput
	{
		get{ return _containsInput; }
	}

	public void enable()
	{
		_setSpriteColors(Color.white);
		_flagEnabled = true;
		_renderUp();
	}
	public void disable()
	{
		_setSpriteColors(Color.grey);
		_flagEnabled = false;
		_renderDisabled();
	}

	private void _buildHitBox()
	{
		_calcBounds();

		// Size priority: both custom sizes non-zero, then the first collider's world bounds, then
		// the largest renderer extents. The rectangle itself is placed on each input event.
		if(_CUSTOM_HIT_HEIGHT() != 0 && _CUSTOM_HIT_WIDTH() != 0)
		{
			_hitRectW = this._CUSTOM_HIT_WIDTH();
			_hitRectH = this._CUSTOM_HIT_HEIGHT();
		}
		else if(_colliders.Length > 0 && _colliders[0] != null)
		{
			_hitRectW = _colliders[0].bounds.size.x;
			_hitRectH = _colliders[0].bounds.size.y;
		}
		else
		{
			_hitRectW = _rootBounds.x;
			_hitRectH = _rootBounds.y;
		}

		_hitRect = new WMRect(0f, 0f, 0f, 0f);
	}

	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		// Pointers already consumed elsewhere are ignored.
		if(pPointer == null || pPointer.consumed)
		{
			return;
		}

		float pointX = pPointer.currentPos.x; 
		float pointY = pPointer.currentPos.y;
		
		Vector3 pos, point;
		point = _rootTransform.position;
		pos = ConstantsApp.worldAtScreenPoint(pointX, pointY, point.z);

		switch(pInput)
		{
		case "input_mouse":
			// The rectangle is centred on the root's world position, with y negated into the same
			// flipped space the pointer point is compared in. Only the base scale enlarges it:
			// width 2 at base scale -1.5 gives 3, spanning x-1.5 to x+1.5.
			_hitRect.width = _hitRectW * Mathf.Abs(_buttonScaleBase.x);
			_hitRect.height = _hitRectH * Mathf.Abs(_buttonScaleBase.y);
			_hitRect.x = _rootTransform.position.x - _hitRect.width*0.5f;		
			_hitRect.y = -_rootTransform.position.y - _hitRect.height*0.5f;
			_containsInput = _hitRect.containsVector3(pos);

			switch(pPhase)
			{
			case INPUT_PHASE.DOWN:
				switch(_state)
				{
				case BUTTON_STATE.UP:
				case BUTTON_STATE.OVER:
				case BUTTON_STATE.CLICK:
					// A press registers only when the point is inside and passes the depth test,
					// so disabled buttons never go down.
					if(_containsInput && _depthTest(pos))
					{
						_state = BUTTON_STATE.DOWN;
						_onDown(pPointer.currentPos.x, pPointer.currentPos.y);
					}
					break;
				}
				break;

			case INPUT_PHASE.MOVE:
				switch(_state)
				{
				case BUTTON_STATE.UP:
					if(_containsInput && _depthTest(pos))
					{
						_state = BUTTON_STATE.OVER;
						_onOver();						
					}
					break;

				case BUTTON_STATE.OVER:
					if(!_containsInput || !_depthTest(pos))
					{
						_state = BUTTON_STATE.UP;
						_onOut();
					}
					break;
				}
				break;

			case INPUT_PHASE.UP:
				switch(_state)
				{
				case BUTTON_STATE.DOWN:
					// Releasing outside the rectangle cancels the press visually without a click;
					// either way the state returns to UP.
					if(_containsInput)
					{
						_state = BUTTON_STATE.UP;
						_onUp(pPointer.currentPos.x, pPointer.currentPos.y);
					}
					else
					{
						_state = BUTTON_STATE.UP;
						_renderReturnUp();
					}
					break;
				}
				break;
			}
			break;
		}
	}

	private bool _depthTest(Vector3 pPoint)
	{
		// Disabled buttons fail every hit test.
		if(!_flagEnabled)
		{
			return false;
		}

		if(!ConstantsApp.DO_BUTTON_RAYCAST)
		{
			return true;
		}

		// With raycasting on, a ray from z -100 along +z on layer 8 must hit one of this button's
		// own colliders first, so a GUI collider in front blocks the button. y is negated back to
		// world space.
		int layerMask = 1<<8; // layer GUI
		RaycastHit hit;
		
		Vector3 p = new Vector3(pPoint.x, -pPoint.y, -100f);
		if(Physics.Raycast(p, Vector3.forward, out hit, Mathf.Infinity, layerMask))
		{
			foreach(Collider a in _colliders)
			{
				if(a == hit.collider)
				{
					return true;
				}
			}
		}
		else
		{
			Debug.DrawRay(p, Vector3.forward, Color.green, 10);
		}

		return false;
	}

	/**
	 * Sobreescribeme
	 */
	protected virtual float _CUSTOM_HIT_WIDTH()
	{
		return 0;
	}
	
	/**
	 * Sobreescribeme
	 */
	protected virtual float _CUSTOM_HIT_HEIGHT()
	{
		return 0;
	}

	/**
	 * Sobreescribeme
	 */
	protected virtual bool _DO_DISPATCH()
	{
		return true;
	}

	/**
	 * Sobreescribeme
	 */
	protected virtual string _CLICK_EVENT()
	{
		return string.Empty;
	}
	
	/**
	 * Sobreescribeme
	 */
	protected virtual string _CLICK_FLOW()
	{
		return string.Empty;
	}

	private void _dispatch(string pId)
	{
		// Overriding _DO_DISPATCH to false silences every local event, while the global events in
		// _doClick still fire.
		if(!_DO_DISPATCH())
		{
			return;
		}

		_dispatcher.dispatchEvent(new WMEvent(pId, _dispatchData));
	}
	
	protected virtual void _click()
	{
		_playSoundClick();
		this._doClick();
	}

	private void _clickEaseComplete(params object[] pParams)
	{
		// After a click ease, the button shows the over look if the pointer is still inside;
		// otherwise it just returns to UP state.
		if(_containsInput)
		{
			this._state = BUTTON_STATE.OVER;
			this._renderOver();
		}
		else
		{
			this._state = BUTTON_STATE.UP;
		}
	}

	private void _doClick()
	{
		this._dispatch(ButtonBase.CLICK);
		// The order is local CLICK, then the flow event, then the named global event.
		if(this._CLICK_FLOW() != string.Empty)
		{
			RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("flow_event", new object[]{ "id", this._CLICK_FLOW() }));
		}
		if(this._CLICK_EVENT() != string.Empty)
		{
			RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects(this._CLICK_EVENT()));
		}
	}

	private void _onDown(float pX, float pY)
	{
		_renderDown();
		_dispatch(DOWN);
	}

	private void _onUp(float pX, float pY)
	{
		_renderReturnUp();
		// CLICK is dispatched inside _click before any drag cancel and before UP, so listeners see
		// CLICK first.
		_click();

		if(_flagDragged)
		{
			_onCancelDrag();
		}

		_dispatch(UP);
	}

	private void _onOver()
	{
		_renderOver();
		
		_dispatch(OVER);
	}

	private void _onOut()
	{
		_renderOut();
		
		_dispatch(OUT);
	}
	
	private void _onDrag()
	{
		_flagDragged = true;
		_dispatch(DRAG);
	}
	
	private void _onCancelDrag()
	{
		_flagDragged = false;
		_dispatch(CANCEL_DRAG);
	}

	private void _onDrop()
	{
		_flagDragged = false;
		_dispatch(DROP);
	}

	protected virtual void _playSoundClick()
	{
		RalnoTec.instance.sound.playClip("ui_button_click");
	}

	protected virtual void _playSoundOver()
	{
	}

	public void setScale(float pX, float pY, float pZ = 1)
	{
		// Takes effect on the next applyRenderable.
		_buttonScaleBase.to(pX, pY, pZ);
	}

	public override void applyRenderable()
	{
		if(_buttonScaleBase == null)
		{
			_buttonScaleBase = new WMPoint(1, 1, 1);
		}
		_rootTransform.localPosition = new Vector3(_render.x, -_render.y, _render.z);
		_rootTransform.localRotation = Quaternion.Euler(new Vector3(_render.rotationX, _render.rotationY, _render.rotationZ));
		// Scales multiply: render scaleX 1.1 from the over tween times base 2 gives 2.2.
		_rootTransform.localScale = new Vector3(_render.scaleX*_buttonScaleBase.x, _render.scaleY*_buttonScaleBase.y, _render.scaleZ*_buttonScaleBase.z);
		
		if(_root != null)
		{
			_root.SetActive(_render.visible);
		}
	}

	protected virtual void _renderUp()
	{

	}

	protected virtual void _renderOver()
	{
		// Over grows to 1.1 in 0.15s, out eases back to 1 elastically over 0.5s, and down shrinks
		// to 0.9.
		_tween.tween(_render, 0.15f, WMTweener.tweenDict("scaleX", 1.1f, "scaleY", 1.1f, "alpha", 1.0f), true, "quadIn", 0, "def");
	}

	protected virtual void _renderOut()
	{
		_tween.tween(_render, 0.5f, WMTweener.tweenDict("scaleX", 1.0f, "scaleY", 1.0f, "alpha", 1.0f), true, "elasticOut", 0, "def");
	}

	protected virtual void _renderDown()
	{
		_tween.tween(_render, 0.15f, WMTweener.tweenDict("scaleX", 0.9f, "scaleY", 0.9f, "alpha", 1.0f), true, "quadOut", 0, "def");
	}

	protected virtual void _renderReturnUp()
	{
		_tween.tween(_render, 0.15f, WMTweener.tweenDict("scaleX", 1.0f, "scaleY", 1.0f, "alpha", 1.0f), true, "quadOut", 0, "def");
		_renderUp();
	}

	protected virtual void _renderDisabled()
	{
	}
}
