/*
 * Renders the sea as a square grid of quads that follows the view and takes its heights from
 * OceanManager. Each frame ResetPosition snaps the object to a grid point near where its own
 * forward ray meets the plane y = 0, and BuildMesh rebuilds length × length quads around it, each
 * with four unshared vertices. Snapping keeps vertices on fixed world positions, so the surface
 * does not slide as the object moves.
 */
using System.Collections.Generic;
using UnityEngine;

public class OceanPlane : MonoBehaviour
{
    public bool followPlayerX = true, followPlayerZ = true;
    public int radius;
    public MeshFilter filter;
    public float cellSize;
    public bool followPlayerY;

    Mesh mesh;

    /// <summary>
    /// Cells per side: radius 2 gives 5, so 25 quads, 100 vertices and 150 indices.
    /// </summary>
    public int length { get { return (radius * 2) + 1; } }

    void BuildQuad(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, ref List<Vector3> verts, ref List<int> tris)
    {
        int offset = verts.Count;
        verts.Add(v1);
        verts.Add(v2);
        verts.Add(v3);
        verts.Add(v4);

        // The order 0-1-2 and 0-2-3 runs clockwise seen from above, which Unity treats as the
        // front face, so the surface faces up.
        tris.Add(offset);
        tris.Add(offset+1);
        tris.Add(offset+2);

        tris.Add(offset);
        tris.Add(offset+2);
        tris.Add(offset+3);
    }

    void ResetPosition()
    {
        Vector3 targetPos;
        Plane plane = new Plane(Vector3.up, Vector3.zero);
        if (plane.Raycast(new Ray(transform.position, transform.forward), out float distance))
        {
            // Where the forward ray meets the plane y = 0; when it points at or above the horizon,
            // the ship's position is used instead.
            targetPos = transform.position + transform.forward * distance;
        }
        else
        {
            targetPos = Ship.instance.transform.position;
        }

        // Rounds to the nearest multiple of cellSize; with cellSize 2, x = 5.3 becomes 6.
        targetPos = ((Vector3)Vector3Int.RoundToInt(targetPos / cellSize) * cellSize);

        if (!followPlayerX)
        {
            targetPos.x = 0;
        }
        if (!followPlayerY)
        {
            targetPos.y = 0;
        }
        if (!followPlayerZ)
        {
            targetPos.z = 0;
        }

        transform.position = targetPos;
    }

    void Start()
    {
        filter.mesh = mesh;
    }

    void Update()
    {
        // Moving first matters because BuildMesh samples heights at world positions taken from the
        // current transform.
        ResetPosition();
        // Rebuilds the whole mesh every frame to follow the scrolling noise, reusing one Mesh.
        BuildMesh();
    }

    void BuildMesh()
    {
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        mesh.Clear();

        List<Vector3> verts = new List<Vector3>();
        List<int> tris = new List<int>();
        for (int x = 0; x < length; x++)
        {
            for (int y = 0; y < length; y++)
            {
                Vector3 v1d = new Vector3(0, 0, 0);
                Vector3 v2d = new Vector3(0, 0, 1);
                Vector3 v3d = new Vector3(1, 0, 1);
                Vector3 v4d = new Vector3(1, 0, 0);

                BuildQuad(x, y, v1d, v2d, v3d, v4d, ref verts, ref tris);
            }
        }
        mesh.SetVertices(verts);
        mesh.SetTriangles(tris, 0);
        mesh.RecalculateNormals();
        filter.mesh = mesh;
    }

    void BuildQuad(int x, int y, Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, ref List<Vector3> verts, ref List<int> tris)
    {
        Vector3 offset = new Vector3(x, 0, y);
        // Subtracting radius + 0.5 centres the grid: with radius 2, cells run from -2.5 to 2.5
        // before scaling.
        offset -= new Vector3(radius + 0.5f, 0, radius + 0.5f);
        v1 += offset;
        v2 += offset;
        v3 += offset;
        v4 += offset;

        v1 *= cellSize;
        v2 *= cellSize;
        v3 *= cellSize;
        v4 *= cellSize;

        // Heights are sampled at the vertex's world position but stored as local y.
        v1.y = OceanManager.instance.GetHeight(transform.TransformPoint(v1));
        v2.y = OceanManager.instance.GetHeight(transform.TransformPoint(v2));
        v3.y = OceanManager.instance.GetHeight(transform.TransformPoint(v3));
        v4.y = OceanManager.instance.GetHeight(transform.TransformPoint(v4));

        BuildQuad(v1, v2, v3, v4, ref verts, ref tris);
    }
}
