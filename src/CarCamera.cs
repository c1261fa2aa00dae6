/*
 * Keeps a camera on a target car and lets the player tune where it sits from the keyboard. Start
 * caches the Camera, loads the default placement values and starts a coroutine that, every frame,
 * nudges cameraVector, distance and, in free mode, cameraRotation while keypad keys or Ctrl+1 to
 * Ctrl+8 are held. timedUpdate is called from outside and applies those values. In follow mode the
 * camera orbits the target at distance and looks at it; in free mode it sits at cameraVector and
 * turns by the stored rotation. setTarget, setFov and setShake all use _camera, so Start must have
 * run before they are called.
 */
using System.Collections;
using UnityEngine;

public class CarCamera : MonoBehaviour
{
    private Camera _camera;
    private Transform _targetTransform;
    /// <summary>
    /// When true the camera is in free mode: the keys also change rotation, and setFov and setShake
    /// do nothing.
    /// </summary>
    public bool flagControlCamera = false;
    /// <summary>
    /// In follow mode only the direction of this vector matters, because timedUpdate normalizes it;
    /// in free mode it is the camera's world position.
    /// </summary>
    public Vector3 cameraVector = new Vector3(-6f, 2.8f, 1.0f);
    public Vector3 cameraOffset = new Vector3(0, 1.0f, -3.0f);
    public float distance = 7.0f;
    /// <summary>
    /// Euler degrees that Rotate applies on the next free-mode timedUpdate, which then sets them
    /// back to zero, so this holds a change per update and not an absolute angle.
    /// </summary>
    public Vector3 cameraRotation = new Vector3(0.0f, 0.0f, 0.0f);

    void Start()
    {
        _camera = GetComponent<Camera>();

        resetCamera();
        StartCoroutine(cameraControl());
	}

    IEnumerator cameraControl()
    {
        // Runs for the whole life of the component. Each held key adds or subtracts 0.1 per frame,
        // so holding a key for one second at 60 frames per second changes the value by 6.
        while (true)
        {
            if (Input.GetKey(KeyCode.Keypad7) ||
                (Input.GetKey(KeyCode.Alpha1) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                cameraVector.x += 0.1f;
            }
            if (Input.GetKey(KeyCode.Keypad8) ||
                (Input.GetKey(KeyCode.Alpha2) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                cameraVector.x -= 0.1f;
            }
            if (Input.GetKey(KeyCode.Keypad4) ||
                (Input.GetKey(KeyCode.Alpha3) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                cameraVector.y += 0.1f;
            }
            if (Input.GetKey(KeyCode.Keypad5) ||
                (Input.GetKey(KeyCode.Alpha4) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                cameraVector.y -= 0.1f;
            }
            if(Input.GetKey(KeyCode.Keypad1) ||
                (Input.GetKey(KeyCode.Alpha5) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                cameraVector.z += 0.1f;
            }
            if (Input.GetKey(KeyCode.Keypad2) ||
                (Input.GetKey(KeyCode.Alpha6) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                cameraVector.z -= 0.1f;
            }
            if (Input.GetKey(KeyCode.Keypad9) ||
                (Input.GetKey(KeyCode.Alpha7) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                distance += 0.1f;
            }
            if (Input.GetKey(KeyCode.Keypad6) ||
                (Input.GetKey(KeyCode.Alpha8) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
            {
                distance -= 0.1f;
            }
            // GetKeyDown is true only on the frame the key goes down, so holding the quote key
            // switches the mode once.
            if (Input.GetKeyDown(KeyCode.Quote))
            {
                flagControlCamera = !flagControlCamera;
            }
            
            // The same keys have already changed cameraVector above, so in free mode one key press
            // moves the camera and turns it at the same time.
            if (flagControlCamera)
            {
                if (Input.GetKey(KeyCode.Keypad7) ||
                (Input.GetKey(KeyCode.Alpha1) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
                {
                    cameraRotation.x += 0.1f;
                }
                if (Input.GetKey(KeyCode.Keypad8) ||
                    (Input.GetKey(KeyCode.Alpha2) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
                {
                    cameraRotation.x -= 0.1f;
                }
                if (Input.GetKey(KeyCode.Keypad4) ||
                    (Input.GetKey(KeyCode.Alpha3) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
                {
                    cameraRotation.y += 0.1f;
                }
                if (Input.GetKey(KeyCode.Keypad5) ||
                    (Input.GetKey(KeyCode.Alpha4) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
                {
                    cameraRotation.y -= 0.1f;
                }
                if (Input.GetKey(KeyCode.Keypad1) ||
                    (Input.GetKey(KeyCode.Alpha5) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
                {
                    cameraRotation.z += 0.1f;
                }
                if (Input.GetKey(KeyCode.Keypad2) ||
                    (Input.GetKey(KeyCode.Alpha6) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))))
                {
                    cameraRotation.z -= 0.1f;
                }
            }
           
            yield return null;
        }
    }

    public void timedUpdate(float dt)
    {
       
        if (_camera != null && _targetTransform != null)
        {
            if(!flagControlCamera)
            {
                Vector3 targetPos = _targetTransform.position + cameraOffset;

                
                // Worked example with the default values: (-6, 2.8, 1) has a length of about 6.70,
                // so at distance 7 the camera sits about (-6.27, 2.93, 1.05) from the target.
                _camera.transform.position = cameraVector.normalized * distance + _targetTransform.position;
                _camera.transform.LookAt(targetPos);
            }
            else
            {
                _camera.transform.position = cameraVector;

                _camera.transform.Rotate(cameraRotation); 
                // Without this reset the camera would keep turning by the same amount on every
                // later update.
                cameraRotation.x = cameraRotation.y = cameraRotation.z = 0;

            }
        }
    }
    
    public void setTarget(GameObject pTarget)
    {
        _targetTransform = pTarget.transform;
        // Parenting makes the camera follow the target between updates, and setShake's
        // localPosition offsets are measured from the target; timedUpdate still sets the world
        // position directly.
        _camera.transform.parent = _targetTransform;

    }

    public void setFov(float pFov)
    {
        if(flagControlCamera)
        {
            return;
        }
        _camera.fieldOfView = pFov;
    }

    public void setShake(Vector3 pShake)
    {
        if (flagControlCamera)
        {
            return;
        }
        _camera.transform.localPosition += pShake;
    }

    public void resetCamera()
    {
        cameraVector.x = -6f;
        cameraVector.y = 2.8f;
        cameraVector.z = 1.0f;
        cameraOffset.x = 0f;
        cameraOffset.y = 1.0f;
        cameraOffset.z = -3.0f;
        distance = 7.0f;

        // Screens that are not 16:9 get a distance of 8.5 instead of 7.
        if (!WMUtils.isAspect16x9())
        {
            distance = 8.5f;
        }
    }
}
