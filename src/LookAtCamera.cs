/*
 * Every physics step turns this object toward the main camera's facing direction. Visibility is
 * tracked through the renderer's callbacks.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private float _modeDistance = 350;
    public bool FollowY;

    private bool _isVisible = false;

    Transform _cameraTransform;

    // Use this for initialization
    void Start()
    {
        _cameraTransform = Camera.main.transform;
    }

    void FixedUpdate()
    {

            if (_cameraTransform != null)
            {
                Vector3 camFlatPos = _cameraTransform.position;
                camFlatPos.y = transform.position.y;

                Vector3 newForward = Vector3.zero;
                if (FollowY)
                    newForward = _cameraTransform.forward;
                else
                {
                    // Takes x and z from the camera's forward and keeps this object's own y.
                    // Assigning forward normalizes it, so the object follows the camera's heading
                    // without tilting with the camera's pitch.
                    newForward = new Vector3(_cameraTransform.forward.x, transform.forward.y, _cameraTransform.forward.z);
                }

            transform.forward = newForward;
        }
    }
    void OnBecameVisible()
    {
        _isVisible = true;
    }

    void OnBecameInvisible()
    {
        _isVisible = false;
    }
}
