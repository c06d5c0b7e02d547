/*
 * Fades every UI Graphic under this object together. A fade value between 0 and 1 moves each frame
 * toward the direction set by FadeIn or FadeOut, and each graphic's alpha becomes that value times
 * the alpha it had when first seen. fadeDir starts at zero, so nothing changes until one of those
 * methods is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    /// <summary>
    /// Keeps each graphic's first alpha, because Update overwrites the live alpha every frame.
    /// </summary>
    public Dictionary<Graphic, float> defualtAlpha = new Dictionary<Graphic, float>();
    public float fadeSpeed;
    public bool fadeChildren;
    public bool startHidden;
    public float fade;
    public float fadeDir;

    void Awake()
    {
        foreach (var graphic in GetComponentsInChildren<Graphic>())
        {
            defualtAlpha.Add(graphic, graphic.color.a);
        }

        if (startHidden)
        {
            fade = 0;
        }
        else
        {
            fade = 1;
        }
    }

    public void FadeIn()
    {
        fadeDir = 1;
    }

    public void FadeOut()
    {
        fadeDir = -1;
    }

    void Update()
    {
        fade += fadeDir * fadeSpeed * Time.deltaTime;
        // Clamping lets the value land exactly on 0 or 1, which SceneTransition compares against.
        fade = Mathf.Clamp(fade, 0f, 1f);

        // Children are fetched again each frame, so graphics added later are faded as well.
        foreach (var graphic in GetComponentsInChildren<Graphic>())
        {
            Color col = graphic.color;
            col.a = fade * GetDefualtAlpha(graphic);
            graphic.color = col;
        }
    }

    float GetDefualtAlpha(Graphic graphic)
    {
        // A graphic first seen here has its current alpha recorded as its default.
        if (!defualtAlpha.TryGetValue(graphic, out float alpha))
        {
            defualtAlpha.Add(graphic, graphic.color.a);
            return graphic.color.a;
        }
        return alpha;
    }
}
