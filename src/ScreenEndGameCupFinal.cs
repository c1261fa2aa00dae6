/*
 * Builds the final screen of a cup, awarding a trophy tier from the cup points gathered over its
 * races. _getEndInfo replaces the base lookup: it reads the chosen cup entry and the race
 * statistics, turns "int_cup_points" into a tier from 0 to 3 using the gold, silver and bronze
 * goals, and stores that tier on the cup entry only when it beats the saved one. _constructDisplay
 * then shows a flag, the matching trophy sprite when the tier is above 0, and the point total. The
 * retry button moves any pending coin reward once and opens the retry confirmation flow.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScreenEndGameCupFinal : ScreenEndGame
{
	private ButtonBase _retryButton;
	/// <summary>
	/// Cup total read in _getEndInfo and shown as the large number in _constructDisplay, so it has
	/// to be read before the display is built.
	/// </summary>
	private int _cupPoints;
	
	
	#region setup
	public ScreenEndGameCupFinal(Dictionary<string, object> pDict) : base(pDict)
	{
	}
	
	
	public override void dispose()
	{
		_retryButton = null;
		
		base.dispose();
	}


	protected override void _getEndInfo()
	{
		_trackId = DataCloud.instance.getString("string_pref_track");
		// The world fields are cleared because this screen's data comes from the cup entry and not
		// from a world.
		_worldId = null;
		_worldInfoDict = null;
		
		_cupInfo = (CupDefData)RalnoTec.instance.getObject("object_cup");
		// The track id read from DataCloud selects the cup entry whose trophy record is updated
		// below.
		_trackData = _cupInfo.cups[_trackId];
		_cupPoints = RalnoTec.instance.getInt("int_cup_points");

		// Goals are checked from highest to lowest, so the first one met decides the tier. For
		// example, with a gold goal of 9 and a silver goal of 6, 7 points give _fists 2.
		if ( _cupPoints >= ConstantsGameplay.getGoldCupGoal())
		{
			_fists = 3;
		}
		else if ( _cupPoints >= ConstantsGameplay.getSilverCupGoal())
		{
			_fists = 2;
		}
		else if ( _cupPoints >= ConstantsGameplay.getBronzeCupGoal())
		{
			_fists = 1;
		}
		else
		{
			_fists = 0;
		}
		// The stored tier is only ever raised, so a weaker finish later keeps the earlier trophy,
		// and the log entry is written only when the tier improves.
		if (_fists > _trackData.fistsEarned)
		{
			_trackData.fistsEarned = _fists;
			DataLogger.logGameAction("unlock trophies", "Grand Prix " + _trackData.name, "reward");
		}
		
		// The race type comes from the cup entry.
		_raceType = _trackData.type;
		
		// The remaining stats are read from RalnoTec, except the coin total, which comes from the
		// saved DataCloud values.
		_currentLapTime = RalnoTec.instance.getFloat("float_lap_time");
		_coinReward = RalnoTec.instance.getInt("int_coin_reward");
		_coinTotal = DataCloud.instance.getInt("int_total_coins");
		_placement = RalnoTec.instance.getInt("int_placement");
		_coins = RalnoTec.instance.getInt("int_coins");
		_boosts = RalnoTec.instance.getInt("int_boosts_hit");
		_deaths = RalnoTec.instance.getInt("int_deaths");
	}
	
	
	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		base._buildScreen(pDict);
		
		_constructDisplay();
	}
	
	
	protected override void _constructDisplay()
	{
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/end/EndRace")));
		
		switch (_raceType)
		{
			case RACE_TYPE.RACE:
				break;
				
			case RACE_TYPE.ELIM:
				break;
		}
		
		
		TextElement textElem = null;
		SpriteElement otherSprite = null;
		_endInfoArray = new Element[1];
		
		// info left
		_endInfoArray[0] = new Element(WMUtils.dictionaryFromStringsandValues("id", "EndInfo0", "x", _infoXCenter, "y", _infoY, "z", -0.35f));
		otherSprite = new SpriteElement(WMUtils.dictionaryFromStringsandValues("id", "Flag", "asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "Flag", "x", -1.4, "scaleX", 0.25f, "scaleY", 0.25f));
		otherSprite.setSortingOrder(1);
		_endInfoArray[0].addElement(otherSprite);
		string cupTitle = string.Empty;
		// Tier 3 picks gold, 2 silver and 1 bronze. Tier 0 leaves cupTitle empty, so only the flag
		// and the points are shown.
		if (_fists > 2)
		{
			cupTitle = "TrophyGold";
		}
		else if (_fists > 1)
		{
			cupTitle = "TrophySilver";
		}
		else if (_fists > 0)
		{
			cupTitle = "TrophyBronze";
		}
		if (cupTitle != string.Empty)
		{
			otherSprite = new SpriteElement(WMUtils.dictionaryFromStringsandValues("id", "Cup", "asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", cupTitle, "x", -1.2f, "y", -0.15f));
			otherSprite.setSortingOrder(2);
			_endInfoArray[0].addElement(otherSprite);
		}

		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", _cupPoints.ToString(), "x", 0.85f, "y", -0.25f, "scale", 0.5f));
		_endInfoArray[0].addElement(textElem);
		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", "points", "x", 0.85f, "y", 0.25f, "scale", 0.35f));
		_endInfoArray[0].addElement(textElem);

		
		for (int i = 0; i < _endInfoArray.Length; i ++)
		{
			_tray.addElement(_endInfoArray[i]);
		}
		
		// The retry button goes on the shared button row at x 1.1.
		_addRetryButton(1.1f, _buttonY);
		
		base._constructDisplay();
	}
	
	
	private void _addRetryButton(float pX, float pY)
	{
		_retryButton = _tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallGL", "x", pX, "y", pY, "z", -1.0f)))as ButtonBase;
		_retryButton.setScale(0.8f, 0.8f, 0.8f);
		_retryButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonRetryClick);
		
		_retryButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "Retry", "z", -0.5f)));
		_retryButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", 45f, "order", -1, "scaleX", -1)));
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
	
	
	protected void _onButtonRetryClick(WMEvent pEvent)
	{
		switch (_state)
		{
			case SCREEN_STATE.OPEN:
				// Pays any pending reward once and zeroes it, so a repeated click cannot deposit
				// twice; nothing happens outside the OPEN state.
				if (_coinReward > 0)
				{
					_flagDepostCoins = false;
					DataCloud.instance.modifyInt("int_total_coins", _coinReward);
					_coinReward = 0;
				}
				_dispatchFlowEvent("flow_open_confirm_retry");
				break;
		}
	}
	#endregion
}
