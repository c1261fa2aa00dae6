/*
 * Handlers for native callbacks, which turn each one into game state changes and dispatcher
 * events. Ad close clears currentInterstitial and undoes the interstitial pause and sound
 * deactivation. Guided access and audio route changes pause with INTERRUPT, open the pause screen
 * and deactivate sound. Parental, leaving and referral dialog results are forwarded as events and
 * turn input back on, while storage quit exits the app.
 */
using System.Collections.Generic;
using UnityEngine;

public class NativeInterfaceReceiver : MonoBehaviour
{
	private static Dictionary<string, int> bm;

	private void Awake()
	{
		// Keeping this object across scene loads lets callbacks still reach it after a scene
		// change.
		DontDestroyOnLoad(this);
	}

	private void onInterstitialClosed()
	{
		localOnInterstitialClosed();
	}
	
	/// <summary>
	/// Being public and static, this can also be called without the component; it reverses the
	/// interstitial pause and sound deactivation, then dispatches event_transition_opened.
	/// </summary>
	public static void localOnInterstitialClosed()
	{
		NativeBridge.currentInterstitial = string.Empty;
		Main.unpause(PauseCases.INTERSTITIAL);
		RalnoTec.instance.sound.activate(SoundActiveCases.INTERSTITIAL);
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_transition_opened"));
	}
	
	private void onInterruptionNotification()
	{
		Debug.Log("AUDIO INTERRUPTION");
	}
	
	private void onMediaServicesWereResetNotification()
	{
		Debug.Log("AUDIO RESET");
	
	}
	
	/// <summary>
	/// Enabling and disabling guided access are handled identically: pause, open the pause screen,
	/// deactivate sound.
	/// </summary>
	private void onGuidedAccessStatusDidChangeNotificationEnabled()
	{
		Main.pause(PauseCases.INTERRUPT);
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_open_screen_on_pause"));
		RalnoTec.instance.sound.deactivate(SoundActiveCases.GUIDED_ACCESS);
	}
	
	private void onGuidedAccessStatusDidChangeNotificationDisabled()
	{
		Main.pause(PauseCases.INTERRUPT);
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_open_screen_on_pause"));
		RalnoTec.instance.sound.deactivate(SoundActiveCases.GUIDED_ACCESS);
	}
	
	private void onPlaybackStateDidChangeNotification(string pMessage)
	{
		// "playing" mutes music and effects; "stopped" or "paused" unmutes both and restarts music
		// from the queued world; any other message is only logged.
		switch(pMessage)
		{
		case "playing":
			Debug.Log("[NativeInterfaceReceiver](onPLaybackStateDidChangeNotificaiton) Device music playing.");
			RalnoTec.instance.sound.setMuteMusic(true);
			RalnoTec.instance.sound.setMuteSfx(true);
			break;
		case "stopped":
		case "paused":
			Debug.Log("[NativeInterfaceReceiver](onPLaybackStateDidChangeNotificaiton) Device music stopped or paused.");
			RalnoTec.instance.sound.setMuteMusic(false);
			RalnoTec.instance.sound.setMuteSfx(false);
			ConstantsGameplay.playMusicFromQueuedWorld(false);
			break;
		default:
			Debug.Log("[NativeInterfaceReceiver](onPLaybackStateDidChangeNotificaiton) Invalid message.");
			break;
		}
	}
	
	private void onRouteChangeNotification()
	{
		Main.pause(PauseCases.INTERRUPT);
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_open_screen_on_pause"));
		RalnoTec.instance.sound.deactivate(SoundActiveCases.HEADPHONES);
	}
	
	private void onParentalSuccess()
	{
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_parental_success"));
		// acceptInput is set true after each dialog answer, so input resumes once the native
		// dialog has returned.
		ConstantsApp.acceptInput = true;
	}

	private void onParentalFail()
	{
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_parental_fail"));
		ConstantsApp.acceptInput = true;
	}
	
	private void onLeavingNo()
	{
		// Both leaving answers send event_leaving, with flag false for no and true for yes.
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_leaving", "flag", false));
		ConstantsApp.acceptInput = true;
	}
	
	private void onLeavingYes()
	{
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_leaving", "flag", true));
		ConstantsApp.acceptInput = true;
	}
	
	private void onStorageQuit()
	{
		Application.Quit();
	}
	
	private void onReferralClosed()
	{
		RalnoTec.instance.dispatcher.dispatchEvent(WMEvent.EventWithKeysAndObjects("event_referral_closed"));
		ConstantsApp.acceptInput = true;
	}
}
