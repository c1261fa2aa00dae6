	/*
	 * Shows a popup for a locked item, built from the item's unlock requirements passed in the
	 * screen dictionary. Requirements earned through play each get a line of explanatory text. A
	 * purchase requirement gets a price line, the player's coin balance, a buy button and a close
	 * button. Buying unlocks both the item data and the button that opened the popup at once, and
	 * update then drains the price from the saved coin total over several frames; closing during
	 * the drain deducts the rest in one step. The tray is flipped on an axis when the popup's
	 * position lies close to -VIEW_W or -VIEW_H.
	 */
	using System;
using System.Collections.Generic;
using UnityEngine;

public class LockedItemPopup : ScreenBase
{
	private const float _TARGET_FLOAT = 1f;

	/// <summary>
	/// Coins deducted per second while a purchase drains. update multiplies it by the frame time,
	/// so at dt = 0.02 each frame removes 200 coins.
	/// </summary>
	private int _coinDepositDelta = 10000;

	private bool _readyToClose;

	protected SpriteElement _tray;

	protected ButtonBase _buyButton;

	protected ButtonBase _closeButton;

	private LockableDefData _lockedData;

	/// <summary>
	/// The price read from the purchase requirement. After a buy it is counted down as coins are
	/// deducted, so it holds what is still owed.
	/// </summary>
	protected int _coinCost;

	protected ButtonBase _targetButton;

	/// <summary>
	/// Set by a buy click. While it is true, update deducts coins each frame until _coinCost
	/// reaches zero.
	/// </summary>
	protected bool _flagDepostCoins;

	/// <summary>
	/// Seconds to wait before the drain starts. update counts it down first while it is positive.
	/// </summary>
	private float _coinDepositDelay;

	/// <summary>
	/// Set to -1 in _buildScreen to flip the tray on that axis. Text elements are multiplied by the
	/// same sign, so the two flips cancel and the text reads normally.
	/// </summary>
	private int _scaleMultX = 1;

	private int _scaleMultY = 1;

	public LockedItemPopup(Dictionary<string, object> pDict)
		: base(pDict)
	{
	}

	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		_lockedData = null;
		object value = null;
		// A missing or wrong parameter is only logged, and building continues with whatever the
		// lookups and casts yield.
		if (!pDict.TryGetValue("data", out value))
		{
			Debug.LogError("[LockedItemPopup](new) Invalid parameters.");
		}
		// as yields null when the value is not a LockableDefData.
		_lockedData = value as LockableDefData;
		value = null;
		if (!_lockedData.locked)
		{
			Debug.LogError("[LockedItemPopup](new) Invalid parameters.");
		}
		if (!pDict.TryGetValue("button", out value))
		{
			Debug.LogError("[LockedItemPopup](new) Invalid parameters.");
		}
		_targetButton = value as ButtonBase;
		value = null;
		// pos comes from the base screen. Within 8 units of -VIEW_W, or within 5 units of -VIEW_H,
		// the tray is flipped on that axis, and _openScreen tweens it to -1 instead of 1.
		if (Mathf.Abs(pos.x - (0f - ConstantsApp.VIEW_W)) < 8f)
		{
			_scaleMultX = -1;
		}
		if (Mathf.Abs(pos.y - (0f - ConstantsApp.VIEW_H)) < 5f)
		{
			_scaleMultY = -1;
		}
		_tray = addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/pop_ups/Sprite", "sprite", "Popup", "z", -1))) as SpriteElement;
		_tray.setSortingOrder(4);
		// pY is the text row, shared across the loop. Requirements other than PURCHASE move it to
		// -2.5, so a purchase block laid out after one of them uses -2.5 rather than -3.5.
		float pY = -3.5f;
		float offsetY = 0.5f;
		float textX = -4.4f;
		string message = string.Empty;
		TextElement textElement = null;
		Element coinTotal = null;
		foreach (UnlockReqDefData unlockRequirement in _lockedData.unlockRequirements)
		{
			switch (unlockRequirement.type)
			{
			case REQUIREMENT.FISTS:
			{
				// amount holds the medal tier. Tiers 1, 2 and 3 give Bronze, Silver and Gold, and
				// any other value leaves the medal word empty.
				int tier = (unlockRequirement as UnlockReqDefDataAmount).amount;
				string medal = string.Empty;
				switch (tier)
				{
				case 1:
					medal = "Bronze";
					break;
				case 2:
					medal = "Silver";
					break;
				case 3:
					medal = "Gold";
					break;
				}
				pY = -2.5f;
				// The world id comes from the third underscore-separated part of the requirement
				// id, so an id shaped like a_b_3_c looks up id_world_3. The id needs at least
				// three parts.
				string worldName = ConstantsGameplay.getDataForWorldId("id_world_" + unlockRequirement.id.Split('_')[2]).name;
				// World names ending in s take a bare apostrophe, and all others take 's.
				message = "Unlock by earning " + medal + " or better on " + worldName + ((!worldName.EndsWith("s")) ? "'s " : "' ") + ConstantsGameplay.xmlStringToName(unlockRequirement.id) + ".";
				textElement = (_tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "scale", 0.8f, "text", message, "wordWrap", 750, "x", textX, "y", pY, "z", -0.25))) as TextElement);
				textElement.setAnchor(TextAnchor.MiddleCenter);
				textElement.setSortingOrder(5);
				// Counter-scales by the flip signs so the text is not shown reversed when the tray
				// is flipped.
				textElement.renderable.scaleX *= _scaleMultX;
				textElement.renderable.scaleY *= _scaleMultY;
				break;
			}
			case REQUIREMENT.BEAT_RACE:
				pY = -2.5f;
				message = "Unlock by earning Bronze on all Races.";
				textElement = (_tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "scale", 0.8f, "text", message, "wordWrap", 500, "x", textX, "y", pY, "z", -0.25))) as TextElement);
				textElement.setAnchor(TextAnchor.MiddleCenter);
				textElement.setSortingOrder(5);
				textElement.renderable.scaleX *= _scaleMultX;
				textElement.renderable.scaleY *= _scaleMultY;
				break;
			case REQUIREMENT.BEAT_ELIM:
				pY = -2.5f;
				message = "Unlock by earning Bronze on all Eliminations.";
				textElement = (_tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "scale", 0.8f, "text", message, "wordWrap", 500, "x", textX, "y", pY, "z", -0.25))) as TextElement);
				textElement.setAnchor(TextAnchor.MiddleCenter);
				textElement.setSortingOrder(5);
				textElement.renderable.scaleX *= _scaleMultX;
				textElement.renderable.scaleY *= _scaleMultY;
				break;
			// COINS, BEAT_ZONE, CUP_1ST and UNLOCKED add nothing to the popup.
			case REQUIREMENT.COINS:
				break;
			case REQUIREMENT.PURCHASE:
				// A purchase layout cancels flipping, so the tray opens at +1 scale. The texts
				// added below are not counter-scaled.
				_scaleMultY = (_scaleMultX = 1);
				_buyButton = (_tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallWL", "x", -5.8f, "y", -1.2f, "z", -1f))) as ButtonBase);
				_buyButton.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/misc/BankIcon", "z", -0.25f)));
				_buyButton.setScale(0.8f, 0.8f, 1f);
				_buyButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonBuyClick);
				_closeButton = (_tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallWR", "x", -3.2f, "y", -1.2f, "z", -1f))) as ButtonBase);
				_closeButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "X", "z", -0.25f)));
				_closeButton.setScale(0.8f, 0.8f, 1f);
				_closeButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonCloseClick);
				// The price is formatted with group separators, so 12500 shows as 12,500 under an
				// English culture.
				_coinCost = (unlockRequirement as UnlockReqDefDataAmount).amount;
				message = "This costs " + string.Format("{0:n0}", _coinCost) + " coins.";
				textElement = (_tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "scale", 0.8f, "text", message, "x", textX, "y", pY, "z", -0.25))) as TextElement);
				textElement.setAnchor(TextAnchor.UpperCenter);
				textElement.setSortingOrder(5);
				message = "You have:";
				textElement = (_tray.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/XDBlue_Heavy", "scale", 0.8f, "text", message, "y", pY + offsetY, "z", -0.25))) as TextElement);
				textElement.setAnchor(TextAnchor.UpperCenter);
				textElement.setSortingOrder(5);
				coinTotal = _tray.addElement(new DisplayCoinTotal(WMUtils.dictionaryFromStringsandValues("font", "XDBlue_Heavy", "scale", 0.8f, "y", -2.72, "z", -0.25f, "order", 5, "anchor", TextAnchor.MiddleLeft), _tween));
				// Centres the "You have:" label and the coin display as a pair on textX. With a
				// label width of 2 and a display width of 1, the total is 3. The label centre goes
				// to -4.4 - 1.5 + 1 = -4.9, and the display starts at -4.9 + 1 + 0.2 = -3.7.
				float totalWidth = textElement.rootBounds.x + coinTotal.rootBounds.x;
				textElement.pos.x = textX - totalWidth / 2f + textElement.rootBounds.x / 2f;
				coinTotal.pos.x = textElement.pos.x + textElement.rootBounds.x / 2f + 0.2f;
				// The buy button is disabled when the saved balance is below the price. This check
				// runs once, at build time.
				if (DataCloud.instance.getInt("int_total_coins") < _coinCost)
				{
					_buyButton.disable();
				}
				break;
			case REQUIREMENT.BEAT_ZONE:
				break;
			case REQUIREMENT.CUP_1ST:
				break;
			case REQUIREMENT.UNLOCKED:
				break;
			}
		}
		// The tray starts collapsed, and _openScreen grows it to full size.
		_tray.renderable.scaleX = (_tray.renderable.scaleY = 0f);
	}

	public override void dispose()
	{
		// Removes the input handler added in _onOpenComplete.
		RalnoTec.instance.input.inputEvent -= _onEventInput;
		_tray = null;
		_buyButton = null;
		_closeButton = null;
		_lockedData = null;
		base.dispose();
	}

	public override void update(float dt)
	{
		if (_flagDepostCoins)
		{
			if (_coinDepositDelay > 0f)
			{
				_coinDepositDelay -= dt;
			}
			else
			{
				// The share is truncated to whole coins. Once a frame's share reaches what is
				// left, only the remainder is taken and the drain stops. With a cost of 500 and
				// 160 per frame, the deductions are 160, 160, 160, then 20.
				int amount = (int)(_coinDepositDelta * dt);
				if (amount >= _coinCost)
				{
					amount = _coinCost;
					_flagDepostCoins = false;
				}
				_coinCost -= amount;
				DataCloud.instance.modifyInt("int_total_coins", -amount);
			}
		}
		base.update(dt);
	}

	protected override void _addEventListeners()
	{
		base._addEventListeners();
	}

	protected override void _removeEventListeners()
	{
		base._removeEventListeners();
	}

	protected override void _openScreen()
	{
		// Scales to the flip signs, so a flipped tray lands at -1 on that axis.
		_tween.tween(_tray.renderable, 0.2f, WMTweener.tweenDict("scaleX", 1f * _scaleMultX, "scaleY", 1f * _scaleMultY, "scaleZ", 1f), true, "quad").onComplete(_onOpenComplete);
	}

	protected override void _onOpenComplete(params object[] pParams)
	{
		// Input is handled only from here on, so taps during the opening animation do not close
		// the popup.
		RalnoTec.instance.input.inputEvent += _onEventInput;
		base._onOpenComplete(pParams);
	}

	protected override void _closeScreen()
	{
		_tween.tween(_tray.renderable, 0.2f, WMTweener.tweenDict("scaleX", 0f, "scaleY", 0f, "scaleZ", 1f), true, "quad").onComplete(_onCloseComplete);
	}

	protected override void _onCloseComplete(params object[] pParams)
	{
		base._onCloseComplete();
	}

	private void _onButtonCloseClick(WMEvent pEvent)
	{
		if (_isOnTop)
		{
			switch (_state)
			{
			case SCREEN_STATE.OPEN:
				_onClose();
				break;
			}
		}
	}

	private void _onButtonBuyClick(WMEvent pEvent)
	{
		if (_isOnTop)
		{
			switch (_state)
			{
			case SCREEN_STATE.OPEN:
				(_targetButton as ButtonLock).locked = (_lockedData.locked = false);
				_lockedData.logDMOAnalytic();
				_flagDepostCoins = true;
				_buyButton.disable();
				break;
			}
		}
	}

	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		if (!_isOnTop)
		{
			return;
		}
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			if (RalnoTec.instance.input.getInputFresh("input_escape"))
			{
				_onClose();
				break;
			}
			// Presses on either button are left to that button's click handler. Any other
			// mouse-down closes the popup.
			if ((_closeButton != null && _closeButton.containsInput) || (_buyButton != null && _buyButton.containsInput))
			{
				break;
			}
			switch (pInput)
			{
			case "input_mouse":
				switch (pPhase)
				{
				case INPUT_PHASE.DOWN:
					_onClose();
					break;
				}
				break;
			}
			break;
		}
	}

	private void _onClose()
	{
		// Closing during a drain deducts everything still owed in one step, so the full price is
		// charged before the close flow event is sent.
		if (_flagDepostCoins)
		{
			_flagDepostCoins = false;
			DataCloud.instance.modifyInt("int_total_coins", -_coinCost);
			_coinCost = 0;
		}
		_dispatchFlowEvent("flow_close_popup");
	}
}
