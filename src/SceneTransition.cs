/*
 * Runs scene changes as a fade-cover, async-load, fade-reveal sequence that survives the load.
 * ChangeScene is accepted only in Standby; Update then steps through the states, waiting for the
 * Fade to reach exactly 1, for the load to finish, and for the Fade to reach exactly 0. When a
 * newer instance wakes in the loaded scene, the older one is flagged and removes itself once back
 * in Standby.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneTransition : MonoBehaviour
{
    public static SceneTransition instance;
    public Fade transition;
    [HideInInspector]
    public int nextSceneIndex;
    [HideInInspector]
    public State state;
    [HideInInspector]
    public bool destroyOnStandby;

    AsyncOperation sceneLoad;

    public enum State
    {
        Standby,
        FadeOut,
        Loading,
        FadeIn,
        Finished,
    }

    void Awake()
    {
        if (instance != null)
        {
            // The old instance may still be mid-transition, so it is destroyed only once it is
            // back in Standby.
            instance.destroyOnStandby = true;
        }
        instance = this;
    }

    private void Start()
    {
        // DontDestroyOnLoad works only on root objects, so this object is detached from its
        // parent.
        transform.SetParent(null, false);
    }

    public void ChangeScene(int sceneIndex)
    {
        if (state != State.Standby)
        {
            // Ignores requests while a transition is running, so repeated calls do not restart it.
            return;
        }

        DontDestroyOnLoad(gameObject);
        nextSceneIndex = sceneIndex;
        // Fading the overlay in hides the screen before the load starts.
        transition.FadeIn();
        state = State.FadeOut;
    }

    void Update()
    {
        switch(state)
        {
            case State.Standby:
                if (destroyOnStandby)
                {
                    Destroy(gameObject);
                }
                break;
            case State.FadeOut:
                if (transition.fade == 1)
                {
                    state = State.Loading;
                    sceneLoad = SceneManager.LoadSceneAsync(nextSceneIndex);
                }
                break;
            case State.Loading:
                if (sceneLoad.isDone)
                {
                    state = State.FadeIn;
                    transition.FadeOut();
                }
                break;
            case State.FadeIn:
                if (transition.fade == 0)
                {
                    state = State.Finished;
                }
                break;
            case State.Finished:
                // Finished lasts one frame before the next request can be taken.
                state = State.Standby;
                break;
        }
    }
}
