/*
 * Each curve divides elapsed time by the duration, shapes that progress and scales pChange by it,
 * so every curve gives pStart at time 0 and pStart + pChange at the end.
 */
using System;

/// <summary>
/// Penner's easing equations. Each gives the value at pTime of a move from pStart by pChange that
/// lasts pDuration.
/// </summary>
public class WMTween
{
	public delegate float EaseDelegate(float pStart, float pChange, float pTime, float pDuration);
	
	public static float linear(float pStart, float pChange, float pTime, float pDuration)
	{
		return pChange * pTime / pDuration + pStart;
	}
	
	public static float quadIn(float pStart, float pChange, float pTime, float pDuration)
	{
		pTime /= pDuration;
		return pChange * pTime * pTime + pStart;
	}
	
	public static float quadOut(float pStart, float pChange, float pTime, float pDuration)
	{
		pTime /= pDuration;
		return -pChange * pTime * (pTime - 2) + pStart;
	}
	
	public static float quadInOut(float pStart, float pChange, float pTime, float pDuration)
	{
		// Time is counted in half-durations: the first half follows quadIn over half the change
		// and the second quadOut over the rest, so the midpoint gives pStart + pChange / 2.
		pTime /= pDuration / 2;
		if(pTime < 1) return pChange / 2 * pTime * pTime + pStart;
		pTime--;
		return -pChange / 2 * (pTime * (pTime - 2) - 1) + pStart;
	}
	
	public static float bounceOut(float pStart, float pChange, float pTime, float pDuration)
	{
		pTime /= pDuration;
		if(pTime < 1 / 2.75f) return pChange * (7.5625f * pTime * pTime) + pStart;
		if(pTime < 2 / 2.75f)
		{
			pTime -= 1.5f / 2.75f;
			return pChange * (7.5625f * pTime * pTime + 0.75f) + pStart;
		}
		if(pTime < 2.5f / 2.75f)
		{
			pTime -= 2.25f / 2.75f;
			return pChange * (7.5625f * pTime * pTime + 0.9375f) + pStart;
		}
		pTime -= 2.625f / 2.75f;
		// Four parabola arcs. At the end, pTime - 2.625/2.75 is 0.125/2.75, and 7.5625 times its
		// square is 0.015625, which with 0.984375 gives exactly 1.
		return pChange * (7.5625f * pTime * pTime + 0.984375f) + pStart;
	}
	
	/// <summary>
	/// Overshoots and settles with a period of 0.3 of the duration.
	/// </summary>
	public static float elasticOut(float pStart, float pChange, float pTime, float pDuration)
	{
		pTime /= pDuration;
		if(pTime <= 0) return pStart;
		if(pTime >= 1) return pStart + pChange;
		// The 0.075 phase is a quarter period, so at time 0 the sine would be -1 and the result
		// pStart; the 2^(-10t) factor shrinks the overshoot.
		return pChange * (float)(Math.Pow(2, -10 * pTime) * Math.Sin((pTime - 0.075f) * 2 * Math.PI / 0.3f)) + pChange + pStart;
	}
}
