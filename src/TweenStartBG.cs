/*
 * A hidden region for point checks. Start hides every child renderer and stores a WMRect3D centred
 * on the world position, with y flipped and localScale as its size. testContainsPoint reports
 * whether a WMPoint falls inside it.
 */
using UnityEngine;

public class TweenStartBG : MonoBehaviour
{
    public TweenControlStep next;
    private WMRect3D _rect;

    public float setRate = 20f;

	void Start()
    {
        Vector3 pos = transform.position;
        Vector3 scale = transform.localScale;
        // The size comes from localScale, so it matches the world size only when no parent is
        // scaled.
        _rect = new WMRect3D(pos.x - scale.x*0.5f, -pos.y - scale.y*0.5f, pos.z - scale.z*0.5f, scale.x, scale.y, scale.z);

        Renderer[] renders = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].enabled = false;
        }
    }

    public bool testContainsPoint(WMPoint pPos)
    {
        return _rect.containsWMPoint(pPos);
    }
}
