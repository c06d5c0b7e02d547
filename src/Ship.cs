/*
 * Drives the player's ship with forward thrust and a rudder, and keeps its heading within
 * ±headingMax degrees of world forward. Each physics step, unless the level is lost, vertical
 * input adds boost to the base thrust, and horizontal input or a heading-hold controller sets a
 * turn amount that becomes a sideways force at the rudder. Hitting an object tagged Obstacle loses
 * the level.
 */
using UnityEngine;

public class Ship : MonoBehaviour
{
    public static Ship instance;
    public Rigidbody body;
    public float speed;
    public float boostSpeed, rudderForce = 1;
    public Transform rudder;
    public CircularPid headingLock;
    public float headingMax;
    float headingTarget;

    /// <summary>
    /// With headingMax 30, the allowed headings are 330–360 and 0–30, since Euler y runs from 0 to
    /// 360.
    /// </summary>
    public float headingMin { get { return 360 - headingMax; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    private void OnCollisionEnter(Collision other)
    {
        Debug.Log(other.gameObject.tag);
        if (other.gameObject.tag == "Obstacle")
        {
            LevelManager.instance.Lose();
        }
    }

    void FixedUpdate()
    {
        if (LevelManager.instance.curState != LevelState.Lost)
        {
            float boost = Input.GetAxisRaw("Vertical") * boostSpeed;
            Vector3 forwardForce = transform.forward * (speed + boost);
            body.AddForce(forwardForce);

            float turning = Input.GetAxisRaw("Horizontal");

            float heading = transform.rotation.eulerAngles.y;
            // The controller uses the target chosen on the previous step; the branches below set
            // the next one.
            headingLock.target = headingTarget;
            headingLock.Update(heading, Time.deltaTime);

            // Past the lower limit, say at 300: the target becomes 330 and turning cannot drop
            // below the controller's value, so input can only turn back harder.
            if (heading > 180 && heading < headingMin)
            {
                turning = Mathf.Max(headingLock.value, turning);
                headingTarget = headingMin;
            }
            else if (heading < 180 && heading > headingMax)
            {
                turning = Mathf.Min(headingLock.value, turning);
                headingTarget = headingMax;
            }
            else if (turning == 0)
            {
                // With no input, the controller holds the last heading the player steered to.
                turning = headingLock.value;
            }
            else
            {
                // While steering, the target follows the heading, so letting go keeps the current
                // direction.
                headingTarget = heading;
            }

            // Scaling by speed and mass makes the rudder weaker at low speed and gives the same
            // turn response for any mass.
            Vector3 rudderForce = rudder.right * body.velocity.magnitude * body.mass * this.rudderForce * turning;
            body.AddForceAtPosition(-rudderForce, rudder.position);
        }
    }

    public void SetSpeed(float val)
    {
        speed = val;
    }
}
