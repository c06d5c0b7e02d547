/*
 * Throws boulder prefabs at a fixed interval from one of several side lanes level with the ship's
 * distance, aimed to land near the ship. Update schedules throws against level time, ThrowBoulder
 * picks start and target points, and GetLaunchVelocity solves an arc that peaks at throwHeight.
 */
using UnityEngine;

public class BoulderSpawner : MonoBehaviour
{
    public float throwDelay;
    public float throwStartTime;
    public float accuracy;
    public float throwHeight;
    public float[] sidePositions;
    public float sideDistance;
    public GameObject boulder;
    public float extraTime;

    float nextThrowTime;

    void Start()
    {
        nextThrowTime = throwStartTime;
    }

    void Update()
    {
        // A delay this small would make the catch-up loop below spawn very many boulders in one
        // frame.
        if (throwDelay <= 0.01f)
        {
            Debug.LogError("throwDelay should not be set close to or below 0 to avoid to many objects being spawned");
            return;
        }
        // A loop rather than an if, so that after a long frame every throw that came due still
        // happens.
        while (Time.timeSinceLevelLoad > nextThrowTime)
        {
            ThrowBoulder();
            nextThrowTime += throwDelay;
        }
    }

    private Vector3 GetLaunchVelocity(Vector2 origin, Vector2 target, float height, out float landingTime)
    {
        // Upward speed that just reaches the apex height: with gravity -9.81 and height 5 it is
        // about 9.9, and the flight back down takes about 2.02 s.
        float yValue = Mathf.Sqrt(-2 * Physics.gravity.y * height);
        Vector2 v = target - origin;
        landingTime = GetLandingTime(yValue);

        // Ground distance over flight time gives the horizontal speed; the 2D y becomes world z.
        v *= 1 / landingTime;
        return new Vector3(v.x, yValue, v.y);
    }

    float GetLandingTime(float upSpeed)
    {
        return -2 * upSpeed / Physics.gravity.y;
    }

    void ThrowBoulder()
    {
        float side = sidePositions[Random.Range(0, sidePositions.Length)] * sideDistance;

        Vector2 startPos = new Vector2(side, LevelManager.instance.playerDistance);
        Vector2 targetPos = new Vector2(Ship.instance.transform.position.x, Ship.instance.transform.position.z);
        // Offset within a circle of radius 1/accuracy, so a larger accuracy gives a tighter
        // spread.
        targetPos += Random.insideUnitCircle / accuracy;

        Vector3 vel = GetLaunchVelocity(startPos, targetPos, throwHeight, out float landingTime);
        // Moving the start ahead by the ship's forward speed times flight time leads the moving
        // ship; the launch velocity depends only on the gap between the points.
        Vector2 shipVelocityToOffset = Vector2.up * Ship.instance.body.velocity.z * landingTime;
        targetPos += shipVelocityToOffset;
        startPos += shipVelocityToOffset;

        GameObject inst = Instantiate(boulder, new Vector3(startPos.x, 0, startPos.y), Quaternion.identity);
        Destroy(inst, landingTime + extraTime);
        Rigidbody body = inst.GetComponent<Rigidbody>();
        if (body == null)
        {
            Debug.LogError("Boulder object should have a rigidbody");
            return;
        }
        body.velocity = vel;
    }

    public void SetAccuracy(float val)
    {
        accuracy = val;
    }
    public void SetSpawnDelay(float val)
    {
        throwDelay = val;
    }
}
