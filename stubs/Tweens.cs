// Stand-ins for outside UI code the scripts call: the tweens (TweenPosition, TweenRotation,
// TweenScale), iTween.FadeTo and ScrollSnapRect. Only the members that the scripts use, written
// for this project from how the scripts call them; not the packages' code.
using UnityEngine;

// An enabled tween moves its value from `from` to `to` over `duration` seconds in Update, then
// disables itself.
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float elapsed;

    protected abstract void Apply(float factor);

    public void ResetToBeginning()
    {
        elapsed = 0f;
        Apply(0f);
    }

    public void Play()
    {
        elapsed = 0f;
        enabled = true;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float f = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        Apply(f);
        if (f >= 1f)
        {
            elapsed = 0f;
            enabled = false;
        }
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float f) => transform.localPosition = Vector3.Lerp(from, to, f);
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float f) => transform.localEulerAngles = Vector3.Lerp(from, to, f);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Apply(float f) => transform.localScale = Vector3.Lerp(from, to, f);

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var ts = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
        ts.from = go.transform.localScale;
        ts.to = scale;
        ts.duration = duration;
        ts.Play();
        return ts;
    }
}

// Fades the colours of an object's materials to an alpha over a time.
public class iTween : MonoBehaviour
{
    float targetAlpha, duration, elapsed;
    Renderer[] renderers;
    float[] startAlphas;

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        var fade = target.AddComponent<iTween>();
        fade.targetAlpha = alpha;
        fade.duration = time;
        fade.renderers = target.GetComponentsInChildren<Renderer>();
        fade.startAlphas = System.Array.ConvertAll(fade.renderers, r => r.material == null ? 1f : r.material.color.a);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float f = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
        for (int i = 0; i < renderers.Length; i++)
            if (renderers[i].material != null)
            {
                var c = renderers[i].material.color;
                renderers[i].material.color = new Color(c.r, c.g, c.b, Mathf.Lerp(startAlphas[i], targetAlpha, f));
            }
        if (f >= 1f) Destroy(this);
    }
}

// A paged scroll view: its pages are the children of `container`; the arrow buttons move it one
// page at a time within the number of pages.
public class ScrollSnapRect : MonoBehaviour
{
    public Transform container;
    public int startingPage;
    int page = -1;

    int Pages => container != null ? container.childCount : transform.childCount;

    public int GetCurrentPage()
    {
        if (page < 0) page = startingPage;
        return page;
    }

    public void NextScreen() => page = System.Math.Min(GetCurrentPage() + 1, Pages - 1);
    public void PreviousScreen() => page = System.Math.Max(GetCurrentPage() - 1, 0);
}
