/*
 * Gives a frame time that ignores Time.timeScale. While time runs, the scaled delta is divided by
 * the scale: 0.008 at scale 0.5 gives 0.016. While paused, it uses real time since the sample
 * taken in the previous frame's Update.
 */
using UnityEngine;

public class TimeKeeper : MonoBehaviour
{
    private float _prevRealTime;
    private float _thisRealTime;

    void Update()
    {
        // Shifting the samples here keeps _prevRealTime one Update behind, which is the value the
        // paused branch reads.
        _prevRealTime = _thisRealTime;
        _thisRealTime = Time.realtimeSinceStartup;
    }

    public float deltaTime
    {
        get
        {
            if (Time.timeScale > 0)
            {
                return Time.deltaTime / Time.timeScale;
            }
            else
            {
                float tRDelta = Time.realtimeSinceStartup - _prevRealTime;
                
                // A negative difference is clamped to 0, so the result is never below zero.
                if (tRDelta < 0)
                {
                    tRDelta = 0;
                }
                return tRDelta;
            }
        }
    }
}
