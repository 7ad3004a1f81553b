/*
 * Static sound effects shared through fields filled in Start, so the static calls work only after
 * an instance has started.
 */
using UnityEngine;

public class OtherSFXPlayer : MonoBehaviour
{

    private static AudioSource audio;
    public static AudioClip[] clips;

    public AudioClip[] sfx;

    // Use this for initialization
    void Start()
    {
        clips = sfx;
        audio = GetComponent<AudioSource>();
    }

    public static void ClickSFX()
    {
        audio.Play();
    }

    public static void PlaySFX(int index)
    {
        // PlayOneShot lets effects overlap on the one source.
        audio.PlayOneShot(clips[index]);
    }

    public static void PlaySFX(AudioClip clip)
    {
        audio.PlayOneShot(clip);
    }
}
