/*
 * Shows a full-screen tiled panel with a loading progress display that moves in over the current
 * screen and slides away again. Opening tweens the tray from y -3 view heights to y 0. When that
 * finishes it either dispatches "event_transition_opened" or, when an interstitial id is set in
 * the static fields and the device has a connection, opens that interstitial ad through
 * NativeBridge and clears the id and name so the ad shows only once. Closing tweens the tray back
 * down and dispatches "event_transition_closed" before the base close completes.
 */
using UnityEngine;
using System.Collections.Generic;


public class ScreenTransition : ScreenBase
{
	/// <summary>
	/// Set from outside this class. An empty id means no ad is shown at the next opening, and both
	/// fields are cleared once an ad opens.
	/// </summary>
	public static string interstitialId = string.Empty;
	public static string interstitialName = string.Empty;

	private SpriteElement _tray;
	private bool _didInterstitial;

	
	#region setup
	public ScreenTransition(Dictionary<string, object> pDict) : base(pDict)
	{
	}
	
	
	protected override void _buildScreen(Dictionary<string, object> pDict)
	{
		_tray = addElement(new SpriteElement(WMUtils.dictionaryFromStringsandValues("asset", "Prefabs/UI/sprites/transition/Sprite", "sprite", "XD_whitetiled_bkgd", "y", -ConstantsApp.VIEW_H*3f, "z", -2f, "order", 5)))as SpriteElement;
		_didInterstitial = RalnoTec.instance.getBool("bool_did_interstitial");

		_tray.addElement(new DisplayProgress(WMUtils.dictionaryFromStringsandValues("id", "LoadingProgress", "x", 0f, "y", ConstantsApp.VIEW_H - 1.5f, "z", -0.2f), _tween));
	}
	
	
	/// <summary>
	/// Empty override, so the base resize handling does not run for this screen.
	/// </summary>
	protected override void _onViewportResize()
	{
	}
	#endregion
	
	#region public
	public override void update(float dt)
	{
		base.update(dt);
	}

	public override void dispose()
	{
		base.dispose();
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
	#endregion
	
	#region open_close
	protected override void _openScreen()
	{
		_tween.tween(_tray.pos, 0.5f, WMTweener.tweenDict("y", 0), true, "bounceOut").onComplete(_onOpenComplete);
	}
	
	
	protected override void _closeScreen()
	{
		_tween.tween(_tray.pos, 0.3f, WMTweener.tweenDict("y", -ConstantsApp.VIEW_H*3f), true, "easeIn").onComplete(_onCloseComplete);
	}
	
	
	protected override void _onOpenComplete(params object[] pParams)
	{
		base._onOpenComplete(pParams);

		// In the ad branch this method does not dispatch "event_transition_opened".
		if (interstitialId == string.Empty || Application.internetReachability == NetworkReachability.NotReachable)
		{
			RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_transition_opened"));
		}
		else
		{
			Debug.Log("Transition Interstitial Id: " + interstitialName);
			NativeBridge.OpenMoPubAd(interstitialId, AdType.INTERSTITIAL);
			interstitialId = string.Empty;
			interstitialName = string.Empty;
		}
	}


	protected override void _onCloseComplete(params object[] pParams)
	{
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_transition_closed"));
		base._onCloseComplete(pParams);
	}
	#endregion
}
