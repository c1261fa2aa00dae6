/*
 * Builds the end-of-race screen for one race of a cup: it shows the finishing place, awards cup
 * points and leads on to the next race or to the end of the cup. _constructDisplay maps _placement
 * to a placement sprite name and a point award, adds the award to the running "int_cup_points"
 * value held by RalnoTec, and shows the earned points and the new total against the cup maximum,
 * next to the lap time. The total is read, raised and written back inside _constructDisplay, so it
 * changes once for each display build. The Next button moves any pending coin reward once, then
 * dispatches "flow_end_cup" when the world queue is empty, or otherwise "flow_open_start_race"
 * with a go sound.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScreenEndGameCup : ScreenEndGame
{
	/// <summary>
	/// Set in _addNextButton, where its click listener is attached; dispose drops the reference.
	/// </summary>
	private ButtonBase _nextButton;
	
	
	#region setup
	public ScreenEndGameCup(Dictionary<string, object> pDict) : base(pDict)
	{
	}
	
	
	public override void dispose()
	{
		_nextButton = null;
		
		base.dispose();
	}
	
	
	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		base._buildScreen(pDict);
		
		_constructDisplay();
	}
	
	
	protected override void _constructDisplay()
	{
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/end/EndRace")));
		
		string placement = string.Empty;
		// Places 1 to 6 map to the placement sprite names; any other value leaves the name empty.
		switch (_placement)
		{
			case 1:
				placement = "1st";
				break;
			
			case 2:
				placement = "2nd";
				break;
			
			case 3:
				placement = "3rd";
				break;
			
			case 4:
				placement = "4th";
				break;
			
			case 5:
				placement = "5th";
				break;

			case 6:
				placement = "6th";
				break;
		}

		
		int pointsEarned = 0;
		// Only the top three places score: 1st earns 3, 2nd earns 2, 3rd earns 1, and every other
		// place earns 0. For example, a stored total of 4 and a 2nd place give newCupPoints 6.
		switch (_placement)
		{
			case 1:
				pointsEarned = 3;
				break;

			case 2:
				pointsEarned = 2;
				break;

			case 3:
				pointsEarned = 1;
				break;
		}
		int cupPoints = RalnoTec.instance.getInt("int_cup_points");
		int newCupPoints = cupPoints + pointsEarned;
		RalnoTec.instance.setInt("int_cup_points", newCupPoints);
		switch (_raceType)
		{
			case RACE_TYPE.RACE:
				break;
			case RACE_TYPE.ELIM:
				break;
		}
		// --- add contents ------------------------------------------------
		string winLoseString = "Race";


		TextElement textElem = null;
		SpriteElement otherSprite = null;
		_endInfoArray = new Element[3];
		
		// info left
		_endInfoArray[0] = new Element(WMUtils.dictionaryFromStringsandValues("id", "EndInfo0", "x", _infoXCenter, "y", _infoY, "z", -0.35f));
		_endInfoArray[0].addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("id", winLoseString, "asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", winLoseString, "x", -1.3f, "y", -0.05f, "scaleX", 0.6f, "scaleY", 0.6f)));
		_endInfoArray[0].addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("id", "Placement", "asset", "Prefabs/UI/sprites/hud/SpritePlacement", "sprite", placement, "x", 0.9, "y", -0.09, "scaleX", 0.7f, "scaleY", 0.7f)));
		
		// info right
		_endInfoArray[1] = new Element(WMUtils.dictionaryFromStringsandValues("id", "EndInfo1", "x", _infoXRight, "y", _infoY, "z", -0.35f, "scale", 0f));
		otherSprite = new SpriteElement(WMUtils.dictionaryFromStringsandValues("id", "Flag", "asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "Flag", "x", -2, "scaleX", 0.25f, "scaleY", 0.25f));
		// Sorting orders 1 and 2 draw the trophy above the flag.
		otherSprite.setSortingOrder(1);
		_endInfoArray[1].addElement(otherSprite);
		otherSprite = new SpriteElement(WMUtils.dictionaryFromStringsandValues("id", "Cup", "asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", "TrophyGold", "x", -1.8f, "y", -0.15f));
		otherSprite.setSortingOrder(2);
		_endInfoArray[1].addElement(otherSprite);
		// The maximum shown is the first-place award of 3 times ConstantsApp.TOTAL_WORLDS. With 4
		// worlds and newCupPoints 6, the last line would read "6 / 12".
		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", "you earned\n" + pointsEarned + " points\n" + newCupPoints + " / " + (3*ConstantsApp.TOTAL_WORLDS), "x", 0.8f, "y", -0.05f, "scale", 0.3f));
		_endInfoArray[1].addElement(textElem);
		
		// info right
		_endInfoArray[2] = new Element(WMUtils.dictionaryFromStringsandValues("id", "EndInfo1", "x", _infoXRight, "y", _infoY, "z", -0.35f, "scale", 0f));
		_endInfoArray[2].addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("id", "Time", "asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", WMUtils.convertFloatToTimeString(_currentLapTime), "scaleX", 0.7f, "scaleY", 0.7f)));
		
		for (int i = 0; i < _endInfoArray.Length; i ++)
		{
			_tray.addElement(_endInfoArray[i]);
		}
		
		// Same button row as the other end screens; this one carries the Next icon.
		_addNextButton(1.1f, _buttonY);
		
		base._constructDisplay();
	}
	
	
	private void _addNextButton(float pX, float pY)
	{
		_nextButton = _tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallGL", "x", pX, "y", pY, "z", -1.0f)))as ButtonBase;
		_nextButton.setScale(0.8f, 0.8f, 0.8f);
		_nextButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonNextClick);
		
		// The Next icon is mirrored by scaleX -1, as is its rotated background below.
		_nextButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "Next", "z", -0.5f, "scaleX", -1f)));
		_nextButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", 45f, "order", -1, "scaleX", -1)));
	}
	#endregion
	
	#region public
	public override void update(float dt)
	{
		base.update(dt);
	}
	#endregion
	
	#region event_handling
	protected override void _addEventListeners()
	{
		base._addEventListeners();
	}
	
	
	protected override void _removeEventListeners()
	{
		base._removeEventListeners();
	}
	
	
	protected void _onButtonNextClick(WMEvent pEvent)
	{
		switch (_state)
		{
			case SCREEN_STATE.OPEN:
				// The reward goes into the saved total one time; clearing it stops a repeated
				// click from paying twice. Clicks in any state other than OPEN are ignored.
				if (_coinReward > 0)
				{
					_flagDepostCoins = false;
					DataCloud.instance.modifyInt("int_total_coins", _coinReward);
					_coinReward = 0;
				}
				// A world queue length below 1 means no race is left in the cup, so the flow moves
				// to the cup end. Otherwise the next race's start screen opens and the go sound
				// plays.
				if (ConstantsApp.worldQueueLength() < 1)
				{
					_dispatchFlowEvent("flow_end_cup");
				}
				else
				{
					_dispatchFlowEvent("flow_open_start_race");
					RalnoTec.instance.sound.playClip("ui_button_go", 1f, true);
				}
				break;
		}
	}
	#endregion
}
