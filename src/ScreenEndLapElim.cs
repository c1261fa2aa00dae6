/*
 * Shows an elimination lap message. A tray holds the message asset and "Lap N" text, where N is
 * one more than the stored int_laps, so 2 shows "Lap 3". The tray grows from scale 0 to 1 when the
 * screen opens and shrinks back when it closes. While it subscribes to input, a mouse release on
 * the top, OPEN screen dispatches the flow event that closes the message.
 */
using System.Collections.Generic;

public class ScreenEndLapElim : ScreenBase {
	private Element _tray;
	
	public ScreenEndLapElim(Dictionary<string, object> pDict) : base(pDict) {
	
	}

	public override void dispose() {
		// This unsubscribes the handler added in _buildScreen, so input no longer reaches a
		// disposed screen.
		RalnoTec.instance.input.inputEvent -= _onEventInput;
		base.dispose();
	}

	protected override void _buildScreen(Dictionary<string, object> pDict) {
		base._buildScreen(pDict);
		int curLap = RalnoTec.instance.getInt("int_laps") + 1;
		// The tray starts at scale 0, so nothing shows until _openScreen tweens it.
		_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		"tray",
			"scaleX",	0.0f,
			"scaleY",	0.0f
		})));
		
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",		"Prefabs/UI/end/ElimMessage",
			"scale",		1.0f
		})));
		_tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
			"text",		"Lap " + curLap.ToString(),
			"y",		-2.0f,
			"z",		-0.25f,
			"scale",	1.3f
		})));
		// The subscription lasts from the build until dispose, so the handler itself filters by
		// top position and state.
		RalnoTec.instance.input.inputEvent += _onEventInput;
	}

	protected override void _openScreen() {
		// This is a 0.2 second quad tween of the tray's renderable to full scale, and completion
		// hands off to _onOpenComplete.
		_tween.
			tween(_tray.renderable, 0.2f, WMTweener.tweenDict(new object[] {
			"scaleX",	1.0f,
			"scaleY",	1.0f
		}), true, "quad", 0f, "def").
			onComplete(_onOpenComplete);
	}
	
	protected override void _closeScreen() {
		// This mirrors _openScreen back down to scale 0 and ends in _onCloseComplete.
		_tween.
			tween(_tray.renderable, 0.2f, WMTweener.tweenDict(new object[] {
			"scaleX",	0.0f,
			"scaleY",	0.0f
		}), true, "quad", 0f, "def").
			onComplete(_onCloseComplete);
	}
	
	public override void update(float dt) {
		base.update(dt);
	}
	
	protected override void _addEventListeners() {
		base._addEventListeners();
	}
	
	protected override void _removeEventListeners() {
		base._removeEventListeners();
	}
	
	
	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer) {
		// Input is ignored when another screen covers this one.
		if(!_isOnTop) {
			return;
		}
		
		switch(_state) {
		case SCREEN_STATE.OPEN:
			switch(pInput) {
			case "input_mouse":
				switch(pPhase) {
				// Only the release of the mouse closes the message; other phases and inputs do
				// nothing.
				case INPUT_PHASE.UP:
					_dispatchFlowEvent("flow_close_elim_message");
					break;
				}
				break;
			}
			break;
		}
	}
}
