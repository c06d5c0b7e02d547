using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShipTests
{
    [Fact]
    public void ShipSailsForwardWithVerticalHeld()
    {
        new GameObject("Level").AddComponent<LevelManager>();
        new GameObject("Ocean").AddComponent<OceanManager>();
        var obj = new GameObject("Ship");
        var body = obj.AddComponent<Rigidbody>();
        body.useGravity = false;
        var ship = obj.AddComponent<Ship>();
        ship.body = body;
        ship.boostSpeed = 10;
        ship.rudder = obj.transform;
        ship.headingLock = new CircularPid { circleMax = 360 };
        Host.SetAxis("Vertical", 1);
        for (int i = 0; i < 50; i++)
        {
            Host.Frame(0.02f);
        }
        Host.SetAxis("Vertical", 0);
        Assert.True(obj.transform.position.z > 1);
    }
}
