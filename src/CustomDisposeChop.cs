/*
 * Breaks an element apart for a set time instead of removing it at once. disposeFunction turns off
 * distance disposal on the source element and adds a LifetimeDestroy whose callback marks the
 * source for deletion once the countdown ends. Each kinematic child rigidbody is switched to
 * physics and pushed with random force and torque.
 */
using UnityEngine;

public class CustomDisposeChop : CustomGameElementDispose
{
    private GameElement _source;

    public CustomDisposeChop()
    {
        
    }

    public override bool disposeFunction(GameElement pSource)
    {
        _source = pSource;
        pSource.doDistanceDispose = false;
        gameObject.AddComponent<LifetimeDestroy>().onDestroyFunction = _onDestroy;

        Collider[] collidersAr = GetComponentsInChildren<Collider>();
        for (int i = 0; i < collidersAr.Length; i++)
        {
            if (collidersAr[i].rigidbody.isKinematic)
            {
                collidersAr[i].rigidbody.isKinematic = false;
                // The upward push is drawn from 60 to 90, while sideways and depth pushes are
                // drawn from -20 to 20.
                collidersAr[i].rigidbody.AddForce(new Vector3(WMUtils.getRandom(-20, 20, true), WMUtils.getRandom(60, 90, true), -WMUtils.getRandom(-20, 20, true)));
                collidersAr[i].rigidbody.AddTorque(new Vector3(WMUtils.getRandom(-20, 20, true), WMUtils.getRandom(-20, 20, true), WMUtils.getRandom(-20, 20, true)));
            }
            
        }

        // Returns false, where the base class returns true.
        return false;
    }

    private void _onDestroy()
    {
        // LifetimeDestroy keeps calling this on every frame after its countdown ends, so doDelete
        // is set again each time.
        _source.doDelete = true;
    }
}
