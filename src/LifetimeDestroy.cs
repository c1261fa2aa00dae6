/*
 * Counts down 5 seconds from Start, which overwrites any value set in the inspector. After that,
 * Update calls onDestroyFunction on every frame if one is set; otherwise it destroys the
 * GameObject.
 */
using UnityEngine;

public class LifetimeDestroy : MonoBehaviour
{
    public delegate void LifetimeDestroyDelegate();

    public float _lifetime;

    public LifetimeDestroyDelegate onDestroyFunction;

    void Start()
    {
        _lifetime = 5;
    }

    void Update()
    {
        _lifetime -= Time.deltaTime;

        if (_lifetime < 0)
        {
            if (onDestroyFunction != null)
            {
                onDestroyFunction();
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
