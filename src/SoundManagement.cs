using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManagement : MonoBehaviour
{
    public AudioSource player;
    public AudioSource item;
    public AudioSource gasCan;
    public AudioSource block;
    public AudioSource music;
    public AudioClip[] clips;
    public GameController gc;
    public Settings settings;
    // Start is called before the first frame update
    void Start()
    {

    }


    /// <summary>
    /// Only clears looping, so the current playback finishes instead of stopping.
    /// </summary>
    public void Player_Stop()
    {
        player.loop = false;

    }

    /// <summary>
    /// Waits sec seconds, then, unless muted, plays the source's assigned clip and marks it looping.
    /// </summary>
    public IEnumerator Player_PlaySFX(float sec)
    {
        yield return new WaitForSeconds(sec);
        if (settings.isMute)
        {
            yield break;
        }
        player.Play();

        player.loop = true;
    }

    /// <summary>
    /// With isLoop, index is unused and the assigned clip plays; otherwise clips[index] overlays as
    /// a one-shot.
    /// </summary>
    public void Player_PlaySFX(int index, bool isLoop)
    {
        if (settings.isMute)
        {
            return;
        }
        if (!isLoop)
        {
            player.PlayOneShot(clips[index]);
        }
        else
        {
            player.Play();
        }
    }

    public void Item_PlaySFX(int index)
    {
        if (settings.isMute)
        {
            return;
        }
        item.PlayOneShot(clips[index]);
    }
}
