// Stand-in for the MoPub ad plug-in's MoPubHelper: calls are printed, no ad is ever shown.
using System;

public static class MoPubHelper
{
	public static void ReportApplicationOpen(string appId) { Console.WriteLine("[MoPub] ReportApplicationOpen " + appId); }

	// placement and type are the game's own MNMoPubAdPlacement and MNMoPubBannerType enums
	public static void CreateBanner(string adUnitId, Enum placement, Enum bannerType, string keywords, int x, int y, int width, int height)
	{
		Console.WriteLine("[MoPub] CreateBanner " + adUnitId + " " + placement + " " + bannerType);
	}

	public static void RequestInterstitialWithKeywords(string adUnitId, string keywords) { Console.WriteLine("[MoPub] RequestInterstitialWithKeywords " + adUnitId); }
	public static void HideBanner(string adUnitId) { Console.WriteLine("[MoPub] HideBanner " + adUnitId); }
	public static void DestroyBanner(string adUnitId) { Console.WriteLine("[MoPub] DestroyBanner " + adUnitId); }
}
