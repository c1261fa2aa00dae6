/*
 * Builds the end-of-race screen for a coin run: a background, a left panel with the coin icon and
 * the collected coin count, a right panel with the lap time, and a retry button. _buildScreen lets
 * the base build first and then calls _constructDisplay, which adds every element to _tray before
 * running the base version. A retry click while the screen is open moves any pending coin reward
 * into the saved coin total one time, then asks the flow to open the retry confirmation.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScreenEndGameCoin : ScreenEndGame
{
	/// <summary>
	/// Set in _addRetryButton, where its click listener is attached; dispose only drops the
	/// reference.
	/// </summary>
	private ButtonBase _retryButton;
	
	
	#region setup
	public ScreenEndGameCoin(Dictionary<string, object> pDict) : base(pDict)
	{
	}
	
	
	public override void dispose()
	{
		_retryButton = null;
		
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
		
		// --- add contents ------------------------------------------------
		string winLoseString = "Coin1";


		TextElement textElem = null;
		// Two panels: index 0 holds the coin icon and count, index 1 the lap time. The loop below
		// adds them to _tray in index order.
		_endInfoArray = new Element[2];
		
		// info left
		_endInfoArray[0] = new Element(WMUtils.dictionaryFromStringsandValues("id", "EndInfo0", "x", _infoXCenter, "y", _infoY, "z", -0.35f));
		_endInfoArray[0].addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/edit_racer/Sprite", "sprite", winLoseString, "x", -1.3f, "y", -0.05f, "scale", 0.6f)));

		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", _coins.ToString(), "x", 0.85f, "y", -0.25f, "scale", 0.5f));
		_endInfoArray[0].addElement(textElem);
		textElem = new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", "coins", "x", 0.85f, "y", 0.25f, "scale", 0.35f));
		_endInfoArray[0].addElement(textElem);

		
		// info right
		_endInfoArray[1] = new Element(WMUtils.dictionaryFromStringsandValues("id", "EndInfo1", "x", _infoXRight, "y", _infoY, "z", -0.35f, "scale", 0f));
		// The right panel above is created at scale 0, so the lap time it holds starts collapsed.
		_endInfoArray[1].addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("id", "Time", "asset", "Prefabs/UI/fonts/XDBlue_BigMacca", "text", WMUtils.convertFloatToTimeString(_currentLapTime), "scaleX", 0.7f, "scaleY", 0.7f)));
		
		for (int i = 0; i < _endInfoArray.Length; i ++)
		{
			_tray.addElement(_endInfoArray[i]);
		}
		
		// Button sits at x 1.1 on the shared button row _buttonY.
		_addRetryButton(1.1f, _buttonY);
		
		base._constructDisplay();
	}
	
	
	private void _addRetryButton(float pX, float pY)
	{
		// The as cast turns the returned element back into a ButtonBase so its scale, listener and
		// icons can be set.
		_retryButton = _tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallGL", "x", pX, "y", pY, "z", -1.0f)))as ButtonBase;
		_retryButton.setScale(0.8f, 0.8f, 0.8f);
		_retryButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonRetryClick);
		
		_retryButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "Retry", "z", -0.5f)));
		// The background is rotated 45 degrees, mirrored by scaleX -1 and given order -1 and a z
		// behind the Retry icon, so it draws underneath it.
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
				// The deposit runs only while a reward is pending. Zeroing _coinReward and
				// clearing _flagDepostCoins stops a second click from adding the same coins again.
				// Clicks in any state other than OPEN do nothing.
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
