/*
 * Tracks the ship's progress through a level and drives level-wide settings and scene changes from
 * it. Progress is the ship's z position over levelLength. Each frame every property override maps
 * progress through its curve and sends the result to its event, and at full progress the next
 * scene is requested. Lose stops the camera following, marks the level lost and fades in the loss
 * screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class LevelManager : MonoBehaviour
{
    public static LevelManager instance;

    [System.Serializable]
    public struct PropertyOverride
    {
        [System.Serializable]
        public class SetPropertyEvent : UnityEvent<float> { }
        public float startValue, endValue;
        public AnimationCurve propertyCurve;
        /// <summary>
        /// Event with a float parameter, so a setter such as SetAccuracy or SetSpeed can be wired
        /// as its target.
        /// </summary>
        public SetPropertyEvent setEvent;
    }

    public float levelLength;
    public float playerDistance { get { return Ship.instance.transform.position.z; } }
    public float playerProgress { get { return playerDistance / levelLength; } }
    public int nextSceneIndex;
    public LevelState curState;
    public PropertyOverride[] overrides;

    public Fade lossScreen;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    void Update()
    {
        foreach (var over in overrides)
        {
            // With start 1, end 3 and a curve value of 0.5, the event receives 2.
            float value = Mathf.Lerp(over.startValue, over.endValue, over.propertyCurve.Evaluate(playerProgress));
            over.setEvent.Invoke(value);
        }

        if (playerProgress >= 1)
        {
            // Fires every frame once the end is reached; ChangeScene ignores further calls until
            // its transition returns to standby.
            SceneTransition.instance.ChangeScene(nextSceneIndex);
        }
        
    }

    public void RestartLevel()
    {
        SceneTransition.instance.ChangeScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Lose()
    {
        CameraController.instance.persueTarget = false;
        // Ship.FixedUpdate checks this state and stops applying thrust and steering.
        curState = LevelState.Lost;
        lossScreen.gameObject.SetActive(true);
        lossScreen.FadeIn();
    }
}
