/*
 * Builds the missile-mode end screen. After the base build, _constructDisplay adds a background, a
 * panel with a missile icon and the _deaths count labelled "hits", a second panel with the lap
 * time, and a retry button, then hands over to the base display step. A retry click counts only
 * while the screen is OPEN. It banks any coin reward still held into the stored total, then asks
 * the flow to confirm a retry.
 */
using System.Collections.Generic;

public class ScreenEndGameMissile : ScreenEndGame {
	private ButtonBase	_retryButton;

	public ScreenEndGameMissile(Dictionary<string, object> pDict) : base(pDict) {
	
	}

	public override void dispose() {
		_retryButton = null;
		base.dispose();
	}

	/// <summary>
	/// The base build runs first, and _constructDisplay then reads _tray and the result values such
	/// as _deaths and _currentLapTime.
	/// </summary>
	protected override void _buildScreen(Dictionary<string, object> pDict) {
		base._buildScreen(pDict);

		_constructDisplay();
	}

	protected override void _constructDisplay() {
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",		"Prefabs/UI/end/EndRace"
		})));

		// One string serves as both the child id and the sprite frame name of the icon.
		string			missileString	= "Missile1";
		TextElement		textElem		= null;
		
		// Slot 0 holds the icon and its count, and slot 1 holds the time; the loop below adds the
		// slots to the tray in that order.
		_endInfoArray = new Element[2];
		
		_endInfoArray[0] = new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		"EndInfo0",
			"x",		_infoXCenter,
			"y",		_infoY,
			"z",		-0.35f
		}));
		
		_endInfoArray[0].addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		missileString,
			"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
			"sprite",	missileString,
			"x",		-1.3f,
			"y",		-0.05f,
			"scaleX",	0.6f,
			"scaleY",	0.6f
		})));
		
		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
			"text",		_deaths.ToString(),
			"x",		0.85f,
			"y",		-0.25f,
			"scale",	0.5f
		}));
		
		_endInfoArray[0].addElement(textElem);
		
		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
			"text",		"hits",
			"x",		0.85f,
			"y",		0.25f,
			"scale",	0.35f
		}));
		
		_endInfoArray[0].addElement(textElem);
		
		// This panel is created at scale 0, so it is invisible until something scales it up.
		_endInfoArray[1] = new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		"EndInfo1",
			"x",		_infoXRight,
			"y",		_infoY,
			"z",		-0.35f,
			"scale",	0.0f
		}));
		
		_endInfoArray[1].addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		"Time",
			"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
			"text",		WMUtils.convertFloatToTimeString(_currentLapTime),
			"scaleX",	0.7f,
			"scaleY",	0.7f
		})));
		
		for(int i = 0; i < _endInfoArray.Length; ++i) {
			_tray.addElement(_endInfoArray[i]);
		}

		_addRetryButton(1.1f, _buttonY);

		// The base step runs last, so anything it adds to the tray comes after this screen's own
		// elements.
		base._constructDisplay();
	}

	/// <summary>
	/// The button listens for CLICK on its own dispatcher. It gets two children: the Retry icon,
	/// and a background sprite rotated 45 degrees, given a negative scaleX and drawn at order -1.
	/// </summary>
	private void _addRetryButton(float pX, float pY) {
		_retryButton = _tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/XD_buttons/UIButtonSmallGL",
			"x",		pX,
			"y",		pY,
			"z",		-1.0f
		}))) as ButtonBase;
		_retryButton.setScale(0.8f, 0.8f, 0.8f);
		_retryButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonRetryClick);
		_retryButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {
				"asset",	"Prefabs/UI/sprites/functions/Sprite",
				"sprite",	"Retry",
				"z",		-0.5f
			})));
		_retryButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/sprites/misc/Sprite",
			"sprite",	"ButtonBG",
			"z",		-0.25f,
			"rotZ",		45.0f,
			"order",	-1,
			"scaleX",	-1
		})));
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

	protected void _onButtonRetryClick(WMEvent pEvent) {
		// Suppose _coinReward is 50 while OPEN. The first click adds 50 to int_total_coins and
		// sets the reward to 0. A second click only dispatches flow_open_confirm_retry again.
		switch (_state) {
		case SCREEN_STATE.OPEN:
			// What is left of the reward is banked, before or during the count, and emptied, so
			// later retries in the same screen never add the coins a second time.
			if (_coinReward > 0) {
				_flagDepostCoins = false;
				DataCloud.instance.modifyInt("int_total_coins", _coinReward);
				_coinReward = 0;
			}
			
			_dispatchFlowEvent("flow_open_confirm_retry");
			break;
		}
	}
}
