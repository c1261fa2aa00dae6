/*
 * A hidden box that other code tests points against. Start builds a WMRect3D centred on the world
 * position, with localScale as its size and y negated, then turns off every child renderer.
 * testContainsPoint checks whether a point lies in that box.
 */
using UnityEngine;

public class TweenStart : MonoBehaviour
{
    public TweenControlStep next;
    private WMRect3D _rect;

    public float setRate = 20f;

    void Start()
    {
        Vector3 pos = transform.position;
        Vector3 scale = transform.localScale;
        // Example: position (10, 4, 0) and scale (2, 2, 2) give a corner at (9, -5, -1) and a size
        // of 2; points passed in must use the same flipped y.
        _rect = new WMRect3D(pos.x - scale.x * 0.5f, -pos.y - scale.y * 0.5f, pos.z - scale.z * 0.5f, scale.x, scale.y, scale.z);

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
