/*
 * Picks one of the given meshes at random when the segment starts, to vary repeated coastline
 * pieces.
 */
using UnityEngine;

public class CoastlineSegment : MonoBehaviour
{
    public MeshFilter filter;
    public Mesh[] meshes;

    void Start()
    {
        filter.mesh = meshes[Random.Range(0, meshes.Length)];
    }
}
