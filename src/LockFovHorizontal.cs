/*
 * Keeps a fixed horizontal field of view at any aspect ratio by converting it to the vertical
 * angle Unity's camera uses.
 */
using UnityEngine;

public class LockFovHorizontal : MonoBehaviour
{
    public Camera cam;
    public float fov;

    void Update()
    {
        // tan(vertical/2) = tan(horizontal/2) / aspect.
        cam.fieldOfView = 2 * Mathf.Atan(Mathf.Tan((fov * Mathf.Deg2Rad) * 0.5f) / cam.aspect) * Mathf.Rad2Deg;
    }
}
