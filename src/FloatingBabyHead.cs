/*
 * Makes the object bob up and down around its starting local position and keep facing a camera. If
 * no camera is set, Start looks for an object named "Main Camera"; if neither is found, the object
 * still bobs but does not turn.
 */
using UnityEngine;

public class FloatingBabyHead : MonoBehaviour
{
    public Camera lookCamera;

    private Vector3 _origin;
    private float _sinY;

    private Transform _camera;
    private Transform _trans;

    void Start()
    {
        _trans = transform;
        _origin = _trans.localPosition;
        _sinY = 0;

        if(lookCamera == null)
        {
            GameObject tGO = GameObject.Find("Main Camera");
            if(tGO != null)
            {
                lookCamera = tGO.GetComponent<Camera>();   
            }
            tGO = null;
        }

        if(lookCamera != null)
        {
            _camera = lookCamera.transform;
        }
    }

    void Update()
    {
        // The phase grows by 0.5 radians per second, so one full bob takes about 12.6 seconds (2π
        // / 0.5).
        _sinY += Time.deltaTime * 0.5f;

        // Only y moves, by up to 3 units above or below the starting point.
        _trans.localPosition = new Vector3(_origin.x, _origin.y + Mathf.Sin(_sinY) * 3, _origin.z);

        if (_camera != null)
        {
            // Points the object's forward axis at the camera's world position.
            _trans.rotation = Quaternion.LookRotation(_camera.position - _trans.position);
        }
    }
}
