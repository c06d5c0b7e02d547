// Stand-in for the Unity engine, which can't be had here: events, UI widgets, TextMesh Pro text and
// scene loading. Nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Slider : MonoBehaviour
    {
        float current;

        /// <summary>
        /// Kept within the bar, 0..1.
        /// </summary>
        public float value
        {
            get => current;
            set => current = Mathf.Clamp(value, 0, 1);
        }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.Load(sceneBuildIndex);

        /// <summary>
        /// Loads during the next frame, after which isDone is true.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Host.LoadNextFrame(sceneBuildIndex);

        public static Scene GetActiveScene() => new Scene { buildIndex = Host.activeScene };
    }
}
