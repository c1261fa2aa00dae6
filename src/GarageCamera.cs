/*
 * Places a garage camera on a line from the target and aims it at a point offset from the target.
 * setTarget supplies the target, and timedUpdate does nothing until both the camera and the target
 * exist.
 */
using UnityEngine;

public class GarageCamera : MonoBehaviour
{
    private Camera _camera;
    private Transform _targetTransform;
    public Vector3 targetToCamera;
    public Vector3 targetOffset;

    public float cameraDistance = 5.0f;

    void Start()
    {
        _camera = GetComponent<Camera>();
    }

    public void timedUpdate(float dt)
    {
        if (_camera != null && _targetTransform != null)
        {
            Vector3 targetPos = _targetTransform.position + targetOffset;

            // Only the direction of targetToCamera matters; a zero vector normalizes to zero,
            // which would put the camera on the target itself.
            _camera.transform.position = targetToCamera.normalized * cameraDistance + _targetTransform.position;
            _camera.transform.LookAt(targetPos);
        }
    }

    public void setTarget(GameObject pTarget)
    {
        _targetTransform = pTarget.transform;
    }
}
