/*
 * Drives the ship, ocean, camera and gizmo code in scenes 0 and 1, then checks the resulting
 * motion and geometry. Play.Run applies the given steering and boost axes for 0.02 seconds per
 * frame, and the ship is read from Ship.instance afterwards. OceanManager.GetHeight and
 * IsPointInWater serve as the reference against which buoyancy, the ocean mesh vertices and the
 * gizmo colours are all compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SeaTests
{
    /// <summary>
    /// Euler y lies in 0..360, so a 30 degree turn to the left reads as 330.
    /// </summary>
    static float Heading => Ship.instance.transform.rotation.eulerAngles.y;

    [Fact]
    public void BoostAddsForwardSpeedAndThrustStopsOnceLost()
    {
        Play.Load(1);
        Play.Run(100);
        // Cruise speed after two seconds without boost, taken from a fresh load as the baseline.
        float cruise = Ship.instance.body.velocity.z;
        Play.Load(1);
        Play.Run(100, 0, 1);
        Assert.True(Ship.instance.body.velocity.z > cruise + 1);

        LevelManager.instance.Lose();
        float lost = Ship.instance.body.velocity.z;
        Play.Run(100, 0, 1);
        // After Lose, two seconds of held boost must leave the ship at under half the speed it
        // had.
        Assert.True(Ship.instance.body.velocity.z < lost / 2);
    }

    [Theory]
    [InlineData(1, 30)]
    [InlineData(-1, 330)]
    public void RudderTurnsUpToTheHeadingLimitAndTheLockHoldsOnRelease(float turn, float limit)
    {
        Play.Load(1);
        // One second of boost, then 0.8 seconds of rudder. For a left turn, the heading is
        // measured back from 360.
        Play.Run(50, 0, 1);
        Play.Run(40, turn, 1);
        float released = Heading;
        Assert.InRange(turn > 0 ? released : 360 - released, 5, 90);
        Play.Run(150, 0, 1);
        // Three seconds after release, the heading may drift by at most 3 degrees.
        Assert.InRange(Heading, released - 3, released + 3);

        Play.Run(250, turn, 1);
        Assert.InRange(Heading, limit - 5, limit + 5);
    }

    [Fact]
    public void BuoyancyPushesASunkHullUpUntilItFloats()
    {
        Play.Load(0);
        Play.Run(1);
        BuoyancyObject hull = Play.Find<BuoyancyObject>("Ship");
        Assert.Equal(125, hull.points.Length);

        // Starting 3 units down, the hull must be rising after half a second.
        Ship.instance.transform.position = new Vector3(0, -3, 0);
        Play.Run(25);
        Assert.True(Ship.instance.body.velocity.y > 0);
        Play.Run(200);
        // After four more seconds to settle, ten checks one second apart require the water surface
        // at the ship to lie between the hull's bottom and top.
        for (int i = 0; i < 10; i++)
        {
            Play.Run(50);
            Vector3 ship = Ship.instance.transform.position;
            Assert.InRange(OceanManager.instance.GetHeight(ship), ship.y + hull.bounds.min.y, ship.y + hull.bounds.max.y);
        }
    }

    [Fact]
    public void WaveHeightStaysInRangeMovesWithTimeAndTellsWhatIsInWater()
    {
        Play.Load(0);
        OceanManager ocean = OceanManager.instance;
        for (int i = 0; i < 500; i++)
        {
            // Steps of 1.37 and -2.11 units spread 500 points over the sea, and every height must
            // stay within 0..noiseAmplitude.
            Assert.InRange(ocean.GetHeight(new Vector3(i * 1.37f, 0, i * -2.11f)), 0, ocean.noiseAmplitude);
        }
        Vector3 point = new Vector3(3.3f, 0, 7.7f);
        float before = ocean.GetHeight(point);
        Play.Run(50);
        float height = ocean.GetHeight(point);
        Assert.NotEqual(before, height);
        Assert.True(ocean.IsPointInWater(point + Vector3.up * (height - 0.01f)));
        Assert.False(ocean.IsPointInWater(point + Vector3.up * (height + 0.01f)));
    }

    [Fact]
    public void OceanMeshFollowsTheWavesAndTheShipOnWholeCells()
    {
        Play.Load(0);
        OceanPlane plane = Play.Find<OceanPlane>("OceanPlane");
        Ship.instance.transform.position = new Vector3(14.3f, 0, 27.7f);
        Play.Run(1);
        // (14.3, 27.7) snaps to the whole cell (14, 28), with the height set to 0.
        Assert.Equal(new Vector3(14, 0, 28), plane.transform.position);

        Mesh mesh = plane.filter.mesh;
        // 4 vertices and 6 triangle indices per cell means each cell of the length by length grid
        // has its own quad.
        Assert.Equal(plane.length * plane.length * 4, mesh.vertices.Length);
        Assert.Equal(plane.length * plane.length * 6, mesh.triangles.Length);
        foreach (var vertex in mesh.vertices)
        {
            // Each vertex's y must equal the wave height at its world x and z.
            Assert.Equal(OceanManager.instance.GetHeight(plane.transform.TransformPoint(new Vector3(vertex.x, 0, vertex.z))), vertex.y);
        }
        Play.Run(1);
        // The same mesh object is reused and updated rather than replaced each frame.
        Assert.Same(mesh, plane.filter.mesh);

        // Looking down from off the origin, the plane centres on where its forward ray meets the water.
        plane.transform.position = new Vector3(10, 5, -6);
        plane.transform.rotation = Quaternion.Euler(90, 0, 0);
        Play.Run(1);
        Assert.Equal(new Vector3(10, 0, -6), plane.transform.position);
    }

    [Fact]
    public void CameraSnapsToTheTargetPlusOffsetOnFollowedAxesAndStaysWhenNotPursuing()
    {
        Play.Load(0);
        CameraController camera = CameraController.instance;
        camera.smoothing = 0;
        camera.followPlayerX = false;
        Ship.instance.transform.position = new Vector3(5, 0, 10);
        Play.Run(1);
        // With smoothing 0 the camera moves at once, and x is not followed, so it stays 0 although
        // the ship is at x 5.
        Assert.Equal(new Vector3(0, 8, -5), camera.transform.position);

        camera.persueTarget = false;
        // With pursuit off, the camera stays put while the ship boosts for a second.
        Play.Run(50, 0, 1);
        Assert.Equal(new Vector3(0, 8, -5), camera.transform.position);
    }

    [Fact]
    public void HorizontalFovOf90At16By9GivesAVerticalFovOfAbout58Point7()
    {
        Play.Load(0);
        Play.Run(1);
        // Vertical FOV = 2·atan(tan(45°)·9/16) = 2·atan(0.5625) ≈ 58.7 degrees.
        Assert.Equal(58.7, Play.Find<Camera>("Camera").fieldOfView, 1);
    }

    [Fact]
    public void GizmosDrawTheBoundsAndEachPointBlueUnderWaterWhiteAbove()
    {
        Play.Load(0);
        Play.Run(1);
        Host.DrawGizmos();
        BuoyancyObject hull = Play.Find<BuoyancyObject>("Ship");
        // One wire cube must sit at the hull bounds' centre in world space, plus one sphere per
        // buoyancy point coloured by IsPointInWater.
        Assert.Equal(hull.transform.TransformPoint(hull.bounds.center), Gizmos.drawn.Single(d => d.shape == "WireCube").center);
        var spheres = Gizmos.drawn.Where(d => d.shape == "Sphere").ToList();
        Assert.Equal(hull.points.Length, spheres.Count);
        Assert.Contains(spheres, s => s.color.Equals(Color.blue));
        Assert.Contains(spheres, s => s.color.Equals(Color.white));
        Assert.All(spheres, s => Assert.Equal(OceanManager.instance.IsPointInWater(s.center) ? Color.blue : Color.white, s.color));
    }
}
