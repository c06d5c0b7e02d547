/*
 * Describes the sea surface as scrolling Perlin noise and answers whether a point is under it.
 * Buoyancy queries it per point and OceanPlane uses it to shape its mesh.
 */
using UnityEngine;

public class OceanManager : MonoBehaviour
{
    public static OceanManager instance;
    public float density;
    public float noiseFrequeancy;
    public float noiseAmplitude;
    public Vector2 noiseScrollSpeed;

    /// <summary>
    /// Grows with time, so the noise pattern drifts at noiseScrollSpeed per second.
    /// </summary>
    public Vector2 noiseOffset { get { return Time.time * noiseScrollSpeed; } }

    void Awake()
    {
        instance = this;
    }

    public bool IsPointInWater(Vector3 point)
    {
        float height = GetHeight(point);
        return point.y < height;
    }

    public float GetHeight(Vector3 point)
    {
        // Perlin noise lies roughly between 0 and 1, so heights run from about 0 to
        // noiseAmplitude.
        return Mathf.PerlinNoise((point.x * noiseFrequeancy) + noiseOffset.y, (point.z * noiseFrequeancy) + noiseOffset.x) * noiseAmplitude;
    }
}
