using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's own scenes as its commands do.
/// </summary>
static class Play
{
    public static void Clear()
    {
        foreach (var obj in Host.objects.ToArray())
        {
            GameObject.Destroy(obj);
        }
    }

    public static void Load(int scene)
    {
        Clear();
        Program.RegisterScenes();
        SceneManager.LoadScene(scene);
    }

    public static void Run(int frames, float horizontal = 0, float vertical = 0)
    {
        Host.SetAxis("Horizontal", horizontal);
        Host.SetAxis("Vertical", vertical);
        for (int i = 0; i < frames; i++)
        {
            Host.Frame(0.02f);
        }
    }

    public static T Find<T>(string name) => Host.objects.First(o => o.name == name).GetComponent<T>();

    public static int Scene => SceneManager.GetActiveScene().buildIndex;
}
