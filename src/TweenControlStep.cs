using UnityEngine;

/// <summary>
/// One waypoint of a scripted path: a follower tweens to this transform in time seconds, then goes
/// on to nextStep.
/// </summary>
public class TweenControlStep : MonoBehaviour
{
    public TweenControlStep nextStep;
    public float time = 1;
    public TWEEN_CONTROL_EASE ease;

    public Vector3 position { get { return transform.position; } }

    /// <summary>
    /// Euler angles in degrees.
    /// </summary>
    public Vector3 rotation { get { return transform.eulerAngles; } }

    public string getEase()
    {
        switch (ease)
        {
            case TWEEN_CONTROL_EASE.OUT: return "easeOut";
            case TWEEN_CONTROL_EASE.IN: return "easeIn";
            default: return "linear";
        }
    }
}
