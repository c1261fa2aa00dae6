/*
 * Serializable settings for one tween: activation name, time, delay, easing, overwrite flag,
 * thread name and the index of the next tween, which defaults to -1.
 */
using System;
using UnityEngine;

[Serializable]
public class TweenStruct
{
    public string activation = String.Empty;
    public float time = 1;
    public float delay;
    public TWEEN_MONO ease;
    public int nextTweenIndex = -1;
    public bool overwrite = true;
    public string thread = "def";
    /// <summary>
    /// Paired with tweenVals by index, so both arrays need the same length.
    /// </summary>
    public string[] tweenIds;
    public float[] tweenVals;
}
