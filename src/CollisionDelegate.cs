/*
 * Passes this object's physics contacts on as two events: entering contacts go to
 * delegateOnCollision and ongoing contacts go to delegateOnStay. Solid collisions and trigger
 * contacts both send only the other collider, so a listener cannot tell which kind of contact it
 * was.
 */
using UnityEngine;

public class CollisionDelegate : MonoBehaviour
{
    
    /// <summary>
    /// Listeners receive the other object's collider, never the Collision data.
    /// </summary>
    public delegate void CollisionDelegateFunction(Collider collider);

    public event CollisionDelegateFunction delegateOnCollision;
    public event CollisionDelegateFunction delegateOnStay;

    void OnCollisionEnter(Collision collision)
    {
        if (delegateOnCollision != null)
        {
            delegateOnCollision(collision.collider);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (delegateOnCollision != null)
        {
            delegateOnCollision(collider);
        }
    }

    void OnCollisionStay(Collision collision)
    {
        if (delegateOnStay != null)
        {
            delegateOnStay(collision.collider);
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (delegateOnStay != null)
        {
            delegateOnStay(collider);
        }
    }
}
