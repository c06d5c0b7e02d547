/*
 * Moves the camera toward a target transform plus an offset and points it at the target, once per
 * physics step. The per-axis flags zero the matching coordinate of the followed point and of the
 * looked-at point. When persueTarget is false the last known target is kept, so the camera stops
 * following.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController instance;
    public bool followPlayerX = true, followPlayerY = true, followPlayerZ = true;
    public bool lookAtPlayerX = true, lookAtPlayerY = true, lookAtPlayerZ = true;
    [Range(0f, 1f)]
    public float smoothing;
    public Transform targetTransform;
    public Vector3 offset;
    [HideInInspector]
    public bool persueTarget = true;
    private Vector3 target;

    void Awake()
    {
        instance = this;
    }

    void FixedUpdate()
    {
        if (persueTarget)
        {
            target = targetTransform.position;
        }
        

        Vector3 finalTarget = target;
        if (!followPlayerX)
        {
            finalTarget.x = 0;
        }
        if (!followPlayerY)
        {
            finalTarget.y = 0;
        }
        if (!followPlayerZ)
        {
            finalTarget.z = 0;
        }
        // this.offset is the serialized field; the local named offset below is the gap still left
        // to cover.
        finalTarget += this.offset;

        Vector3 offset = transform.position - finalTarget;
        // Scaling the gap by smoothing raised to the time step is independent of frame rate: with
        // smoothing 0.5, half the gap is left after one second; 0 snaps and 1 never moves.
        offset *= Mathf.Pow(smoothing, Time.deltaTime);
        transform.position = finalTarget + offset;


        Vector3 targetLookAt = target;
        if (!lookAtPlayerX)
        {
            targetLookAt.x = 0;
        }
        if (!lookAtPlayerY)
        {
            targetLookAt.y = 0;
        }
        if (!lookAtPlayerZ)
        {
            targetLookAt.z = 0;
        }
        transform.LookAt(targetLookAt);
    }
}
