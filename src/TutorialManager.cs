/*
 * Steps the player through steering, boosting and avoiding a spawned obstacle, fading each message
 * out and the next in. A single state counter chooses the step; Jump skips the first two steps,
 * and clearing the obstacle changes the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
	public Fade steeringMessage;
	public float steeringThreshold;
	public Slider steeringDisplay;

	public Fade boostMessage;
	public float boostThreshold;
	public Slider boostDisplay;

	public Fade avoidanceMessage;
	public GameObject avoidanceObsticle;
	public Vector3 avoidanceObsticleOffset;
	public float avoidanceObsticleDistanceThreshold;

	/// <summary>
	/// 0 steering, 1 boost, 2 avoidance, 3 finished; Update has no case for 3, so it does nothing
	/// from then on.
	/// </summary>
	private int state;
	private float steerAmount;
	private float boostAmount;
	private GameObject obsticle;

	private void Start()
	{
		steeringMessage.FadeIn();
	}

	private void Update()
	{
		switch (state)
		{
			case 0:
				// Counts seconds of horizontal input weighted by its strength; with a threshold of
				// 2, two seconds at full input advance the step.
				steerAmount += Mathf.Abs(Input.GetAxisRaw("Horizontal")) * Time.deltaTime;
				steeringDisplay.value = steerAmount / steeringThreshold;

				if (steerAmount > steeringThreshold || Input.GetButtonDown("Jump"))
				{
					state = 1;
					steeringMessage.FadeOut();
					boostMessage.FadeIn();
				}
				break;
			
			case 1:
				// Only forward input counts, since Max drops negative values.
				boostAmount += Mathf.Max(0, Input.GetAxis("Vertical")) * Time.deltaTime;
				boostDisplay.value = boostAmount / boostThreshold;

				if (boostAmount > boostThreshold || Input.GetButtonDown("Jump"))
				{
					state = 2;
					boostMessage.FadeOut();
					avoidanceMessage.FadeIn();
					// Placed relative to where the ship is at this moment. Case 2 reads this
					// reference, so it must be set before the state becomes 2.
					obsticle = Instantiate(avoidanceObsticle, Ship.instance.transform.position + avoidanceObsticleOffset, Quaternion.identity);
				}
				break;
			
			case 2:
				// The step ends once the ship is farther from the obstacle than the threshold.
				if (Vector3.Distance(Ship.instance.transform.position, obsticle.transform.position) > avoidanceObsticleDistanceThreshold)
				{
					state = 3;
					avoidanceMessage.FadeOut();
					SceneTransition.instance.ChangeScene(1);
				}
				break;
		}
	}
}
