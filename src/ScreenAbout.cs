/*
 * Shows the about panel. A tiled background slides up from three view heights below, the panel
 * then grows into place, and a native parental gate opens. Blank, stretched buttons over the panel
 * art open outside links or the referral dialog, but only after the gate is passed. Each of these
 * actions clears _closable until the matching native result event sets it back. _closable decides
 * whether escape or a tap outside the buttons closes the screen, except on Android, where they
 * close it either way. Ad banners are hidden while the screen is built and reopened once it has
 * closed.
 */
using Disney.DMOAnalytics;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenAbout : ScreenBase
{
	/// <summary>
	/// Cleared while a native dialog is open (parental gate, leave confirmation, referral) so that
	/// escape and outside taps do not close the screen underneath it. The handlers for those
	/// dialogs' results set it back to true.
	/// </summary>
	protected bool _closable = true;

	protected SpriteElement _tray;

	protected Element _about;

	protected ButtonBase _privacyPolicyTextButton;

	protected ButtonBase _customerSupportTextButton;

	protected ButtonBase _termsOfUseTextButton;

	protected ButtonBase _mimetiaLogoButton;

	protected ButtonBase _cyteraLogoButton;

	/// <summary>
	/// Set only by a passed parental gate. The link and referral buttons ignore clicks until then.
	/// </summary>
	protected bool _flagParentalTest;

	private ButtonBase _referralButton;

	/// <summary>
	/// The link picked by the last link-button click. _onLeaving opens it if the player confirms
	/// leaving; empty means no link was picked.
	/// </summary>
	protected string _targetUrl = string.Empty;

	public ScreenAbout(Dictionary<string, object> pDict)
		: base(pDict)
	{
		// Input is subscribed at construction, before the screen opens. The handler checks _state,
		// so it acts only once the screen is OPEN.
		RalnoTec.instance.input.inputEvent += _onEventInput;
	}

	public override void dispose()
	{
		RalnoTec.instance.input.inputEvent -= _onEventInput;
		// Removes the four native result listeners added in _buildScreen.
		RalnoTec.instance.dispatcher.removeEventListener("event_parental_success", _onParentalSuccess);
		RalnoTec.instance.dispatcher.removeEventListener("event_parental_fail", _onParentalFail);
		RalnoTec.instance.dispatcher.removeEventListener("event_leaving", _onLeaving);
		RalnoTec.instance.dispatcher.removeEventListener("event_referral_closed", _onReferralClosed);
		_tray = null;
		_about = null;
		_referralButton = null;
		_privacyPolicyTextButton = null;
		_customerSupportTextButton = null;
		_termsOfUseTextButton = null;
		_mimetiaLogoButton = null;
		_cyteraLogoButton = null;
		base.dispose();
	}

	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		// The background starts three view heights below the view, and _openScreen slides it to y
		// = 0.
		_tray = addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/transition/Sprite", "sprite", "XD_whitetiled_bkgd", "y", 0f - ConstantsApp.VIEW_H * 3f, "z", -2f, "order", 8))) as SpriteElement;
		// The panel starts at scale 0 and grows after the background lands.
		_about = addElement(new Element(WMUtils.dictionaryFromStringsandValues("id", "tray", "asset", "Prefabs/UI/sprites/about/About", "z", -3f, "scaleX", 0f, "scaleY", 0f)));
		// Each link is a blank button stretched over a region of the panel art, and its scale sets
		// the clickable area.
		_privacyPolicyTextButton = (_about.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIButtonBlank", "x", -6.2f, "y", 3.35f, "z", -0.25f))) as ButtonBase);
		_privacyPolicyTextButton.setScale(1f, 0.25f, 1f);
		_privacyPolicyTextButton.dispatcher.addEventListener(ButtonBase.CLICK, _onPrivacyPolicyClick);
		_customerSupportTextButton = (_about.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIButtonBlank", "y", 3.35f, "z", -0.25f))) as ButtonBase);
		_customerSupportTextButton.setScale(1.2f, 0.15f, 1f);
		_customerSupportTextButton.dispatcher.addEventListener(ButtonBase.CLICK, _onCustomerSupportClick);
		_termsOfUseTextButton = (_about.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIButtonBlank", "x", 6.2f, "y", 3.35f, "z", -0.25f))) as ButtonBase);
		_termsOfUseTextButton.setScale(1f, 0.25f, 1f);
		_termsOfUseTextButton.dispatcher.addEventListener(ButtonBase.CLICK, _onTermsOfUseClick);
		_mimetiaLogoButton = (_about.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIButtonBlank", "x", -4f, "y", 1f, "z", -0.25f))) as ButtonBase);
		_mimetiaLogoButton.setScale(1.5f, 0.4f, 1f);
		_mimetiaLogoButton.dispatcher.addEventListener(ButtonBase.CLICK, _onMimetiaClick);
		_cyteraLogoButton = (_about.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/misc/UIButtonBlank", "x", 4f, "y", 1f, "z", -0.25f))) as ButtonBase);
		_cyteraLogoButton.setScale(1.5f, 0.4f, 1f);
		_cyteraLogoButton.dispatcher.addEventListener(ButtonBase.CLICK, _onCyteraClick);
		_about.addElement(new TextElement(WMUtils.dictionaryFromStringsandValues("asset", "prefabs/UI/fonts/XDBlue_Heavy", "text", "© 2013 Cytera, Version " + ConstantsApp.BUNDLE_VERSION, "x", 0f, "y", 4.8f, "z", 0, "order", 11, "scale", 0.8f)));
		_setupReferallButton();
		// Ad banners are hidden while this screen is shown and are reopened in _onCloseComplete.
		NativeBridge.CloseMoPubBanner(ConstantsApp.bannerMainMenu);
		NativeBridge.CloseMoPubBanner(ConstantsApp.tileXpromo);
		RalnoTec.instance.dispatcher.addEventListener("event_parental_success", _onParentalSuccess);
		RalnoTec.instance.dispatcher.addEventListener("event_parental_fail", _onParentalFail);
		RalnoTec.instance.dispatcher.addEventListener("event_leaving", _onLeaving);
		RalnoTec.instance.dispatcher.addEventListener("event_referral_closed", _onReferralClosed);
	}

	private void _tryToCloseScreen()
	{
		// On Android this passes even when _closable is false.
		if (_closable || Application.platform == RuntimePlatform.Android)
		{
			_dispatchFlowEvent("flow_close_about");
		}
	}

	private void _onParentalSuccess(WMEvent pEvent)
	{
		// Unlocks the link and referral buttons for the rest of this screen's life.
		_flagParentalTest = true;
		_closable = true;
	}

	private void _onParentalFail(WMEvent pEvent)
	{
		// A failed gate makes the screen closable and closes it right away.
		_closable = true;
		_tryToCloseScreen();
	}

	public override void update(float dt)
	{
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
		// Opening runs in two steps: the background slides in over 0.5 s, then _onDoorsClosed
		// grows the panel over 0.2 s before _onOpenComplete runs.
		_tween.tween(_tray.pos, 0.5f, WMTweener.tweenDict("y", 0), true, "bounceOut").onComplete(_onDoorsClosed);
	}

	protected override void _closeScreen()
	{
		// Closing reverses that order. The panel shrinks, then _onAboutOut hides it and slides the
		// background back down, then _onCloseComplete runs.
		_tween.tween(_about.renderable, 0.2f, WMTweener.tweenDict("scaleX", 0f, "scaleY", 0f), true, "quad").onComplete(_onAboutOut);
	}

	protected void _onDoorsClosed(params object[] pParams)
	{
		_tween.tween(_about.renderable, 0.2f, WMTweener.tweenDict("scaleX", 1f, "scaleY", 1f), true, "quad").onComplete(_onOpenComplete);
	}

	protected override void _onOpenComplete(params object[] pParams)
	{
		// Outside Android, the screen cannot be closed by escape or outside taps until the
		// parental gate reports success or failure.
		_closable = false;
		NativeBridge.OpenParental();
		base._onOpenComplete();
	}

	protected void _onAboutOut(params object[] pParams)
	{
		_about.renderable.visible = false;
		_tween.tween(_tray.pos, 0.3f, WMTweener.tweenDict("y", 0 - ConstantsApp.VIEW_H * 3f), true, "easeIn").onComplete(_onCloseComplete);
	}

	protected override void _onCloseComplete(params object[] pParams)
	{
		base._onCloseComplete();
		NativeBridge.OpenMoPubAd(ConstantsApp.tileXpromo, AdType.TILE);
		NativeBridge.OpenMoPubAd(ConstantsApp.bannerMainMenu, AdType.BANNER);
	}

	private void _setupReferallButton()
	{
		// The referral button exists only on iOS players or when ConstantsApp.isGoogleBuild is
		// set. Elsewhere _referralButton stays null, which the input handler allows for.
		if (Application.platform == RuntimePlatform.IPhonePlayer || ConstantsApp.isGoogleBuild)
		{
			_referralButton = (_about.addElement(new ButtonBase(_tween, WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/XD_buttons/UIButtonSmallDiamond", "x", 7.9f, "y", -3.9f, "z", -1f))) as ButtonBase);
			_referralButton.dispatcher.addEventListener(ButtonBase.CLICK, _onButtonReferralClick);
			_referralButton.addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/select_world/Sprite", "sprite", "ButtonCytera", "z", -0.25f, "rotZ", -9.5f, "order", 11)));
			_referralButton.setScale(0.8f, 0.8f, 0.8f);
			// Logs an impression through the analytics library each time the button is built. The
			// event carries the player id and fixed placement, creative and type values.
			Dictionary<string, object> analyticsContext = new Dictionary<string, object>();
			string playerId = DataLogger.playerId;
			analyticsContext.Add("player_id", playerId);
			analyticsContext.Add("placement", "More Cytera");
			analyticsContext.Add("creative", "Main_Button");
			analyticsContext.Add("type", "Impression");
			DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("ad_action", analyticsContext);
		}
	}

	protected void _onButtonReferralClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			if (_flagParentalTest && _isOnTop)
			{
				_closable = false;
				NativeBridge.OpenReferral();
			}
			break;
		}
	}

	private void _onEventInput(string pInput, INPUT_PHASE pPhase, WMPointer pPointer)
	{
		// Escape is checked before the button hit test, so it works even with the pointer over a
		// button, and it does not require the screen to be on top.
		if (_state == SCREEN_STATE.OPEN && RalnoTec.instance.input.getInputFresh("input_escape"))
		{
			_tryToCloseScreen();
		}
		// Presses on any link button are left to that button's click handler. Other mouse-down
		// presses close the screen when it is open and on top.
		if ((_referralButton != null && _referralButton.containsInput) || (_privacyPolicyTextButton != null && _privacyPolicyTextButton.containsInput) || (_customerSupportTextButton != null && _customerSupportTextButton.containsInput) || (_termsOfUseTextButton != null && _termsOfUseTextButton.containsInput) || (_mimetiaLogoButton != null && _mimetiaLogoButton.containsInput) || (_cyteraLogoButton != null && _cyteraLogoButton.containsInput) || !_isOnTop)
		{
			return;
		}
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			switch (pInput)
			{
			case "input_mouse":
				switch (pPhase)
				{
				case INPUT_PHASE.DOWN:
					_tryToCloseScreen();
					break;
				}
				break;
			}
			break;
		}
	}

	private void _onReferralClosed(WMEvent pEvent)
	{
		_closable = true;
	}

	private void _onLeaving(WMEvent pEvent)
	{
		// The link opens only when one was picked and the event's "flag" entry is true; that entry
		// must be a bool for the cast. The screen becomes closable whatever the answer.
		if (_targetUrl != string.Empty && (bool)pEvent.data["flag"])
		{
			Application.OpenURL(_targetUrl);
		}
		_closable = true;
		Debug.Log("[ScreenAbout](_onLeaving) " + pEvent.data["flag"]);
	}

	private void _onPrivacyPolicyClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			if (_flagParentalTest && _isOnTop)
			{
				// Records the link and hands off to the native leave confirmation, which answers
				// through event_leaving.
				_targetUrl = "http://privacy-center.example/";
				_closable = false;
				NativeBridge.OpenLeaving();
			}
			break;
		}
	}

	private void _onCustomerSupportClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			if (_flagParentalTest && _isOnTop)
			{
				_targetUrl = "http://games-help.example/videogames/support/";
				_closable = false;
				NativeBridge.OpenLeaving();
			}
			break;
		}
	}

	private void _onTermsOfUseClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			if (_flagParentalTest && _isOnTop)
			{
				_targetUrl = "http://terms-of-use.example/";
				_closable = false;
				NativeBridge.OpenLeaving();
			}
			break;
		}
	}

	private void _onMimetiaClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			if (_flagParentalTest && _isOnTop)
			{
				// Same pattern as the other link handlers, here for a logo area.
				_targetUrl = "http://www.game-studio.example";
				_closable = false;
				NativeBridge.OpenLeaving();
			}
			break;
		}
	}

	private void _onCyteraClick(WMEvent pEvent)
	{
		switch (_state)
		{
		case SCREEN_STATE.OPEN:
			if (_flagParentalTest && _isOnTop)
			{
				_targetUrl = "http://www.publisher.example";
				_closable = false;
				NativeBridge.OpenLeaving();
			}
			break;
		}
	}
}
