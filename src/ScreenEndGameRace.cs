/*
 * Builds the race-mode end screen. The layout depends on _raceType: a normal race shows a panel
 * with the "Race" icon and a placement sprite, plus a second panel with the lap time. Elimination
 * shows a single panel with the "Elimination" icon and the _laps count labelled "laps". The retry
 * button works as on the other end screens: while OPEN, it banks the remaining coin reward once
 * and asks the flow to confirm a retry.
 */
using System.Collections.Generic;

public class ScreenEndGameRace : ScreenEndGame {
	private ButtonBase	_retryButton;

	public ScreenEndGameRace(Dictionary<string, object> pDict) : base(pDict) {
	
	}

	public override void dispose() {
		_retryButton = null;
		base.dispose();
	}

	protected override void _buildScreen(Dictionary<string, object> pDict) {
		base._buildScreen(pDict);

		// This must follow the base build, because the display reads _placement, _raceType, _laps
		// and _currentLapTime.
		_constructDisplay();
	}

	protected override void _constructDisplay () {
		// tray
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",		"Prefabs/UI/end/EndRace"
		})));

		// This maps _placement to a sprite frame name, so 3 becomes "3rd". A value outside 1 to 6
		// leaves the string empty.
		string	placeString	= string.Empty;

		switch(_placement) {
		case 1:
			placeString = "1st";
			break;
		case 2:
			placeString = "2nd";
			break;
		case 3:
			placeString = "3rd";
			break;
		case 4:
			placeString = "4th";
			break;
		case 5:
			placeString = "5th";
			break;
		case 6:
			placeString = "6th";
			break;
		}

		// The defaults fit a normal race: two panels and the "Race" icon. Elimination drops to one
		// panel because it has no time panel.
		int		arrayLen		= 2;
		string	raceString		= "Race";
		TextElement		textElem		= null;

		switch(_raceType) {
		case RACE_TYPE.RACE:
			break;
		case RACE_TYPE.ELIM:
			arrayLen	= 1;
			raceString	= "Elimination";
			break;
		}

		// The array length has to match the slots filled by the second switch, because the loop
		// below adds every slot to the tray.
		_endInfoArray = new Element[arrayLen];
		
		_endInfoArray[0] = new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
			"id",		"EndInfo0",
			"x",		_infoXCenter,
			"y",		_infoY,
			"z",		-0.35f
		}));
		
		_endInfoArray[0].addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {
			"asset",	"Prefabs/UI/sprites/edit_racer/Sprite",
			"sprite",	raceString,
			"x",		-1.3f,
			"y",		-0.05f,
			"scaleX",	0.6f,
			"scaleY",	0.6f
		})));


		// This switch chooses the contents of slot 0. RACE adds the placement sprite and fills
		// slot 1; the default branch, reached by ELIM, puts the lap count into slot 0 instead.
		switch(_raceType) {
		case RACE_TYPE.RACE:
			_endInfoArray[0].addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues(new object[] {
				"asset",	"Prefabs/UI/sprites/hud/SpritePlacement",
				"sprite",	placeString,
				"x",		0.9,
				"y",		-0.09,
				"scaleX",	0.7f,
				"scaleY",	0.7f
			})));
			

			// This panel starts at scale 0 and stays hidden until something scales it up.
			_endInfoArray[1] = new Element(WMUtils.dictionaryFromStringsandValues(new object[] {
				"id",		"EndInfo1",
				"x",		_infoXRight,
				"y",		_infoY,
				"z",		-0.35f,
				"scale",	0.0f
			}));
			
			_endInfoArray[1].addElement(new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
				"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
				"text",		WMUtils.convertFloatToTimeString(_currentLapTime),
				"scaleX",	0.7f,
				"scaleY",	0.7f
			})));
			break;

		// For ELIM, the count sits above its smaller "laps" label, using y -0.25 against 0.25 at
		// scales 0.5 and 0.35.
		default:
			textElem = new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
				"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
				"text",		_laps.ToString(),
				"x",		0.85f,
				"y",		-0.25f,
				"scale",	0.5f
			}));
			
			_endInfoArray[0].addElement(textElem);
			
			textElem = new TextElement(WMUtils.dictionaryFromStringsandValues(new object[] {
				"asset",	"Prefabs/UI/fonts/XDBlue_BigMacca",
				"text",		"laps",
				"x",		0.85f,
				"y",		0.25f,
				"scale",	0.35f
			}));
			
			_endInfoArray[0].addElement(textElem);

			break;
		}
		
		
		for(int i = 0; i < _endInfoArray.Length; ++i) {
			_tray.addElement(_endInfoArray[i]);
		}

		_addRetryButton(1.1f, _buttonY);

		// The base step runs after this screen has added its own elements to the tray.
		base._constructDisplay();
	}

	/// <summary>
	/// The button is added to _tray at z -1 and scaled to 0.8. Its click goes to
	/// _onButtonRetryClick, and it carries the Retry icon over a background rotated 45 degrees at
	/// order -1.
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
	/// Only acts while OPEN. What is left of the reward is banked and emptied, so repeated clicks
	/// credit the coins once.
	/// </summary>
	protected void _onButtonRetryClick(WMEvent pEvent) {
		switch (_state) {
		case SCREEN_STATE.OPEN:
			// Suppose the reward is 20. The click credits 20 and leaves 0, so a later click in the
			// same screen adds nothing more but still dispatches the retry flow.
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
