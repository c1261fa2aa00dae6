/*
 * Builds the time-mode end screen. The first panel pairs a boost icon with the _boosts count
 * labelled "boosts", and the second panel shows the lap time at zero scale. A retry button
 * follows, and then the base display step. While OPEN, the retry button deposits any unbanked coin
 * reward into the stored total and then asks the flow for a retry confirmation.
 */
using System.Collections.Generic;

public class ScreenEndGameTime : ScreenEndGame {
	private ButtonBase	_retryButton;

	public ScreenEndGameTime(Dictionary<string, object> pDict) : base(pDict) {
	
	}

	public override void dispose() {
		_retryButton = null;
		base.dispose();
	}

	protected override void _buildScreen(Dictionary<string, object> pDict) {
		base._buildScreen(pDict);

		// The display is built only after the base build, because it reads _tray, _boosts and
		// _currentLapTime.
		_constructDisplay();
	}

	protected override void _constructDisplay() {
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",		"Prefabs/UI/end/EndRace"
		})));

		// This value names both the icon's id and its frame in the racer sprite sheet.
		string			boostString		= "Boost1";
		TextElement		textElem		= null;
		
		_endInfoArray = new Element[2];
		
		_endInfoArray[0] = new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		"EndInfo0",
			"x",		_infoXCenter,
			"y",		_infoY,
			"z",		-0.35f
		}));
		
		_endInfoArray[0].addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		boostString,
			"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
			"sprite",	boostString,
			"x",		-1.3f,
			"y",		-0.05f,
			"scaleX",	0.6f,
			"scaleY",	0.6f
		})));
		
		// The count and its label share x 0.85, and the count sits at y -0.25 at a larger scale
		// than the label at 0.25.
		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
			"text",		_boosts.ToString(),
			"x",		0.85f,
			"y",		-0.25f,
			"scale",	0.5f
		}));
		
		_endInfoArray[0].addElement(textElem);
		
		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
			"text",		"boosts",
			"x",		0.85f,
			"y",		0.25f,
			"scale",	0.35f
		}));
		
		_endInfoArray[0].addElement(textElem);
		
		// This panel is created at scale 0, so the time shows only once something scales it up.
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
		
		// Both slots are filled above, so this adds both panels to the tray, and they are in place
		// before the retry button is added.
		for(int i = 0; i < _endInfoArray.Length; ++i) {
			_tray.addElement(_endInfoArray[i]);
		}

		_addRetryButton(1.1f, _buttonY);

		base._constructDisplay();
	}

	/// <summary>
	/// The button takes its position from the arguments and is scaled to 0.8. It routes CLICK to
	/// _onButtonRetryClick. Its icon is at z -0.5 and its rotated, negatively scaled background is
	/// at z -0.25 with order -1.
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

	/// <summary>
	/// Clicks outside the OPEN state do nothing. Emptying the reward makes the coin deposit happen
	/// at most once per screen.
	/// </summary>
	protected void _onButtonRetryClick(WMEvent pEvent) {
		switch (_state) {
		case SCREEN_STATE.OPEN:
			// For example, with _coinReward 15 the total rises by 15 and the reward drops to 0; a
			// zero reward skips this step, and the flow event still fires.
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
