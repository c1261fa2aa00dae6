/*
 * Spins the object about its local y axis at 360 degrees per second, starting from its starting
 * local rotation.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
    private Vector3 _rotation;
    private Transform _transform;
	
	void Start()
    {
        _transform = transform;
        _rotation = _transform.localRotation.eulerAngles;
    }
	
	void Update()
    {
        // Adds the angle to a stored Euler vector instead of reading the rotation back, so the x
        // and z angles stay fixed.
        _rotation.y += 360 * Time.deltaTime;
        _transform.localRotation = Quaternion.Euler(_rotation);
     }
}
