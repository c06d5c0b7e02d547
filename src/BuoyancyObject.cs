/*
 * Makes a rigidbody float by sampling a grid of points inside a local-space box and pushing each
 * submerged point upward. BakePoints fills the grid once at Start, each point standing for a small
 * cube of volume. Every physics step, each point that lies below the OceanManager surface adds the
 * weight of the water it displaces at its own world position, so an uneven waterline also produces
 * torque.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuoyancyObject : MonoBehaviour
{
    public BuoyancyPoint[] points;
    public Bounds bounds;
    public float resoulition;
    public Rigidbody body;

    public struct BuoyancyPoint
    {
        public float volume;
        public Vector3 pos;
        public BuoyancyObject obj;

        /// <summary>
        /// Points are stored in local space and converted each time they are read, so they follow
        /// the object as it moves and rotates.
        /// </summary>
        public Vector3 globalPos { get { return obj.transform.TransformPoint(pos); } }

        /// <summary>
        /// Buoyant force: displaced volume times water density times gravity's magnitude.
        /// </summary>
        public float upForce { get { return volume * OceanManager.instance.density * -Physics.gravity.y; } }

        public bool underwater { get { return OceanManager.instance.IsPointInWater(globalPos); } }
    }

    /// <summary>
    /// Distance between neighbouring points; resoulition counts points per unit length.
    /// </summary>
    float seperation { get { return 1 / resoulition; } }

    void BakePoints()
    {
        List<BuoyancyPoint> newPoints = new List<BuoyancyPoint>();

        // With a box 2 units wide and resoulition 2, separation is 0.5 and the count is 4, so the
        // loops below place 5 points on that axis, because they include both ends.
        Vector3Int pointCounts = Vector3Int.FloorToInt(bounds.size / seperation);
        // Shrinks the box, keeping its centre, to a whole number of separations so that the points
        // are evenly spaced.
        Bounds newBounds = new Bounds(bounds.center, (Vector3)pointCounts * seperation);

        for (int x = 0; x <= pointCounts.x; x++)
        {
            for (int y = 0; y <= pointCounts.y; y++)
            {
                for (int z = 0; z <= pointCounts.z; z++)
                {
                    float xPos = Mathf.Lerp(newBounds.min.x, newBounds.max.x, (float)x / pointCounts.x);
                    float yPos = Mathf.Lerp(newBounds.min.y, newBounds.max.y, (float)y / pointCounts.y);
                    float zPos = Mathf.Lerp(newBounds.min.z, newBounds.max.z, (float)z / pointCounts.z);
                    BuoyancyPoint point = new BuoyancyPoint()
                    {
                        volume = seperation * seperation * seperation,
                        pos = new Vector3(xPos, yPos, zPos),
                        obj = this,
                    };
                    newPoints.Add(point);
                }
            }
        }

        points = newPoints.ToArray();
    }

    void Start()
    {
        BakePoints();
    }

    private void OnDrawGizmos()
    {
        // Draws in local space, matching the box and the stored point positions.
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawWireCube(bounds.center, bounds.size);

        if (points != null)
        {
            foreach (var point in points)
            {
                if (point.underwater)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawSphere(point.pos, seperation / 3);
                }
                else
                {
                    Gizmos.color = Color.white;
                    Gizmos.DrawSphere(point.pos, seperation / 3);
                }
            }
        }
    }

    void Update()
    {
        
    }

    void FixedUpdate()
    {
        foreach (var point in points)
        {
            if (point.underwater)
            {
                // Applying the force at the point rather than at the centre of mass lets a partly
                // submerged body tilt.
                body.AddForceAtPosition(Vector3.up * point.upForce, point.globalPos);
            }
        }
    }
}
