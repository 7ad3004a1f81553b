// Stand-in for the engine's UI module (UnityEngine.UI: Graphic, Image, RawImage) and for the
// TextMeshPro package (TMPro: TextMeshProUGUI, TextMeshPro): state only, no drawing. Written for
// this project; not the engine's or the package's code.
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        float fromAlpha = 1f, toAlpha = 1f, fadeStart, fadeDuration;

        // The alpha that CrossFadeAlpha has reached by now (1 until a fade).
        public float alpha
        {
            get
            {
                if (fadeDuration <= 0f) return toAlpha;
                float t = (Time.time - fadeStart) / fadeDuration;
                return Mathf.Lerp(fromAlpha, toAlpha, t);
            }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            fromAlpha = this.alpha;
            toAlpha = alpha;
            fadeStart = Time.time;
            fadeDuration = duration;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = string.Empty;
        public float fontSize = 36f;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Application.LoadLevel(sceneBuildIndex);
    }
}
