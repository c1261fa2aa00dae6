using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asks whether to skip the tutorial race. Yes closes this popup and the gameplay menu and leaves
/// the race the way finishing it does.
/// </summary>
public class ScreenConfirmSkipTut : ScreenBase
{
	private Element _tray;

	private ButtonBase _yesButton;

	private ButtonBase _noButton;

	public ScreenConfirmSkipTut(Dictionary<string, object> pDict)
		: base(pDict)
	{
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
		_tray = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "tray", "scaleX", 0.1f, "scaleY", 0.1f, "scaleZ", 1.25f)));
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/pause/UINarrowPanel", "scale", 0.85f)));
		_tray.addElement(new Element(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/fonts/headers/SkipTutorial", "z", -0.25f)));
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
		_tween.tween(_tray.renderable, 0.15f, WMTweener.tweenDict("scaleX", 1.25f, "scaleY", 1.25f), false, "easeIn").onComplete(_onOpenComplete);
	}

	protected override void _closeScreen()
	{
		WMTweenUtils.easeBounceOut(_tray, _tween).onComplete(_onCloseComplete);
	}

	protected void _onButtonNoClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			_dispatchFlowEvent("flow_close_confirm_skip_tut");
			break;
		}
	}

	protected void _onButtonYesClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			_dispatchFlowEvent("flow_close_confirm_skip_tut");
			_dispatchFlowEvent("flow_close_gameplay_menu");
			// Without flagTutorial this goes to the garage and clears the tutorial flag.
			_dispatchFlowEvent("flow_close_splash");
			break;
		}
	}

	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		if (RalnoTec.instance.input.getInputFresh("input_escape") && _isOnTop)
		{
			_onButtonNoClick(null);
		}
	}
}
