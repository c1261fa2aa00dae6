/*
 * Builds a small tray with a header and yes and no buttons that grows open and bounces shut, and
 * turns clicks or the escape input into flow events. Both buttons act only while the screen is
 * open. Yes also rebuilds the world queue through _onYes, which subclasses replace along with the
 * header and the closing flow.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks whether to run the race again. Yes closes this popup and the gameplay menu and queues the
/// race just run in front of any races still queued. ScreenConfirmSkipTut shares its layout.
/// </summary>
public class ScreenConfirmRetry : ScreenBase
{
	private Element _tray;

	private ButtonBase _yesButton;

	private ButtonBase _noButton;

	/// <summary>The header prefab's name and the flow that closes this popup.</summary>
	protected virtual string _header { get { return "Retry"; } }

	protected virtual string _closeFlow { get { return "flow_close_confirm_retry"; } }

	public ScreenConfirmRetry(Dictionary<string, object> pDict)
		: base(pDict)
	{
		// The handler stays subscribed for the screen's lifetime; dispose removes it, or it would
		// keep running after the screen is gone.
		RalnoTec.instance.input.inputEvent += _onEventInput;
	}

	public override void dispose()
	{
		RalnoTec.instance.input.inputEvent -= _onEventInput;
		_tray = null;
		_yesButton = null;
		_noButton = null;
		base.dispose();
	}

	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		// Starting at a tenth of full size lets the open tween grow the tray.
		_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "tray", "scaleX", 0.1f, "scaleY", 0.1f, "scaleZ", 1.25f)));
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/pause/UINarrowPanel", "scale", 0.85f)));
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/headers/" + _header, "z", -0.25f)));
		_yesButton = (_tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallGL", "x", -1.75f, "y", 0.7f, "z", -1f))) as ButtonBase);
		_yesButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "Check", "z", -0.25f)));
		_yesButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", 45f, "order", -1, "scaleX", -1)));
		_yesButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonYesClick);
		_yesButton.setScale(1f, 1f, 1f);
		_noButton = (_tray.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallGR", "x", 1.75f, "y", 0.7f, "z", -1f))) as ButtonBase);
		_noButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/functions/Sprite", "sprite", "X", "z", -0.25f)));
		_noButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/misc/Sprite", "sprite", "ButtonBG", "z", -0.25f, "rotZ", 315f, "order", -1)));
		_noButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonNoClick);
		_noButton.setScale(1f, 1f, 1f);
	}

	protected override void _openScreen()
	{
		_tween.tween(_tray.renderable, 0.15f, WMTweener.tweenDict("scaleX", 1.375f, "scaleY", 1.375f), true, "easeOut");
		// The tray grows past its size to 1.375 in 0.15 s, then settles at 1.25; the open
		// completion is hooked on the second tween only.
		_tween.tween(_tray.renderable, 0.15f, WMTweener.tweenDict("scaleX", 1.25f, "scaleY", 1.25f), false, "easeIn").onComplete(_onOpenComplete);
	}

	protected override void _closeScreen()
	{
		WMTweenUtils.easeBounceOut(_tray, _tween).onComplete(_onCloseComplete);
	}

	protected void _onButtonNoClick(WMEvent pEvent)
	{
		// Only the OPEN state acts; in any other state the click is ignored.
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			_dispatchFlowEvent(_closeFlow);
			break;
		}
	}

	protected void _onButtonYesClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			_dispatchFlowEvent(_closeFlow);
			// Opened from an end screen there is no menu; the close then only clears its pause.
			_dispatchFlowEvent("flow_close_gameplay_menu");
			_onYes();
			break;
		}
	}

	protected virtual void _onYes()
	{
		// The race goes in front, so a cup keeps the races it still has queued after it.
		List<WorldQueue> rest = new List<WorldQueue>();
		// Empties the queue into rest, then refills it, so with B and C queued, retrying A leaves
		// A, B, C.
		while (ConstantsApp.worldQueueLength() > 0)
		{
			rest.Add(ConstantsApp.getNextQueuedWorld(true));
		}
		ConstantsApp.addWorldToQueue(RalnoTec.instance.getString("string_que_world"), RalnoTec.instance.getString("string_que_track"));
		foreach (WorldQueue queued in rest)
		{
			ConstantsApp.addWorldToQueue(queued.worldId, queued.levelId);
		}
		_dispatchFlowEvent("flow_open_start_race");
	}

	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		// Escape counts only when this popup is on top, and it goes through the same OPEN check as
		// a no click.
		if (RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop)
		{
			_onButtonNoClick(null);
		}
	}
}
