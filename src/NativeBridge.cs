/*
 * Static Android bridge. init reports the app open to MoPub, builds the ad keyword string, sets
 * the analytics id and creates the Java-side UnityBridge object that the Open* calls forward to,
 * so init must run before them. OpenMoPubAd does nothing when offline; interstitials pause the
 * game and sound and record their zone in currentInterstitial before requesting, banners go
 * bottom-center, and tiles are placed at a custom offset.
 */
using UnityEngine;

using System;
using Disney.DMOAnalytics;

public class NativeBridge
{
	public static string currentInterstitial = string.Empty;

	private static AndroidJavaClass _cls_UnityBridge;
	private static AndroidJavaObject _obj_UnityBridge;
	private static string _keywords = string.Empty;

	public static void init()
	{
		MoPubHelper.ReportApplicationOpen(ConstantsApp.BUNDLE_IDENTIFIER);

		String sModel = SystemInfo.deviceModel;
		// Commas are replaced because the keyword string separates pairs with commas; a model
		// "A,B" becomes "A_B".
		sModel = sModel.Replace(',', '_');

		_keywords = "DAS_rp_age:0,DAS_rp_mon:0,DAS_rp_rot:1,DAS_rp_dev:" + sModel;

		Debug.Log("[NativeBridge](init) - ANDROID");
		// The same id that every event carries as its player_id.
		DMOAnalytics.SharedAnalytics.SetDIIDA(DataLogger.playerId);
		
		_cls_UnityBridge = new AndroidJavaClass(ConstantsApp.BUNDLE_IDENTIFIER + ".UnityBridge");
		_obj_UnityBridge = new AndroidJavaObject(ConstantsApp.BUNDLE_IDENTIFIER + ".UnityBridge");
		_obj_UnityBridge.Call("init", ConstantsApp.BUNDLE_IDENTIFIER);
		Debug.Log("END INIT");
	}
	
	/// <summary>
	/// Returns a constant false, so callers never see device music as playing.
	/// </summary>
	public static bool CheckDeviceMusicPlaying()
	{
		return false;
	}

	/// <summary>
	/// Returns a constant false, so callers never see a phone call.
	/// </summary>
	public static bool CheckDevicePhoneCall()
	{
		return false;
	}
	
	public static void OpenReferral()
	{
		_obj_UnityBridge.Call("openReferral");
	}

	public static void OpenParental()
	{
		Debug.Log("[NativeBridge](OpenParental) - ANDROID");
		_obj_UnityBridge.Call("openParental");
	}

	public static void OpenLeaving()
	{
		Debug.Log("[NativeBridge](OpenLeaving) - ANDROID");
		_obj_UnityBridge.Call("openLeaveAlert");
	}
	
	public static void OpenStorage()
	{
		//Only used for Google Play OBB, if not Google Purchase build, never used
		if(ConstantsApp.isGoogleBuild)
		{
			Debug.Log("[NativeBridge](OpenStorage) - ANDROID");
            _obj_UnityBridge.Call("openStorageAlert");
		}
	}
	
	public static void OpenMoPubAd(string pZoneId, AdType pType)
	{
		UnityEngine.Debug.Log("internetreachability: " + Application.internetReachability);
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		
		if (pType == AdType.INTERSTITIAL) 
		{
			// The INTERSTITIAL pause and sound case are the ones localOnInterstitialClosed in
			// NativeInterfaceReceiver reverses when the ad closes.
			Main.pause(PauseCases.INTERSTITIAL);
			RalnoTec.instance.sound.deactivate(SoundActiveCases.INTERSTITIAL);
			_prepareInterstitial(pZoneId);
		}
		else if (pType == AdType.BANNER) 
		{
			_prepareAd(pZoneId);
		}
		else if (pType == AdType.TILE) 
		{
			_prepareTile(pZoneId);
		}
	}

	private static void _prepareTile(string pZoneId)
	{
		// Horizontal padding is 1% of stage width, and vertical padding 40% of height, or 60% on
		// Android tablets under 200 dpi: a 1024x768 stage gives 10 and 307.
		int paddingX = (int) (ConstantsApp.STAGE_WIDTH * 0.01f);
		int paddingY = (int) (ConstantsApp.STAGE_HEIGHT * (Screen.dpi < 200 && ConstantsApp.isAndroidTablet ? 0.6f : 0.4f));
		// Square tile of 72 on Android tablets and 57 elsewhere; CreateBanner receives the
		// vertical padding before the horizontal one.
		int sizeX = ConstantsApp.isAndroidTablet ? 72 : 57;
		int sizeY = sizeX;
		MoPubHelper.CreateBanner(pZoneId, MNMoPubAdPlacement.Custom, MNMoPubBannerType.Custom, _keywords, paddingY, paddingX, sizeX, sizeY);
	}
	
	private static void _prepareAd(string pZoneId)
	{
		// Uses the 728x90 size on iPad and 320x50 elsewhere, with all offsets and custom sizes
		// zero.
		MoPubHelper.CreateBanner(pZoneId, MNMoPubAdPlacement.BottomCenter, WMUtils.isIPad() ? MNMoPubBannerType.Size728x90 : MNMoPubBannerType.Size320x50, _keywords, 0, 0, 0, 0);
	}
	
	private static void _prepareInterstitial(string pZoneId)
	{	
		currentInterstitial = pZoneId;	
		MoPubHelper.RequestInterstitialWithKeywords(pZoneId, _keywords);
	}
	
	public static void CloseMoPubBanner(string pAdUnitId)
	{
		MoPubHelper.HideBanner(pAdUnitId);
		MoPubHelper.DestroyBanner(pAdUnitId);
	}
}
