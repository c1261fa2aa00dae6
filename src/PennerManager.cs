using System.Collections.Generic;

/// <summary>
/// Gives the easing equation for a name; an unknown or empty name gives linear.
/// </summary>
public class PennerManager
{
	private static Dictionary<string, WMTween.EaseDelegate> _eases = new Dictionary<string, WMTween.EaseDelegate>
	{
		{ "linear", WMTween.linear },
		{ "ease", WMTween.quadInOut },
		{ "easeIn", WMTween.quadIn },
		{ "easeOut", WMTween.quadOut },
		{ "quad", WMTween.quadInOut },
		{ "quadIn", WMTween.quadIn },
		{ "quadOut", WMTween.quadOut },
		{ "bounceOut", WMTween.bounceOut },
		{ "elasticOut", WMTween.elasticOut }
	};
	
	public static WMTween.EaseDelegate getEaseMethod(string pEase)
	{
		WMTween.EaseDelegate rEase;
		return _eases.TryGetValue(pEase, out rEase) ? rEase : WMTween.linear;
	}
}
