/*
 * Plays tracks from the clips array by index. Clips 5 and 6 are the mode 5 menu themes, and 7 to 9
 * are the other menu themes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Music : MonoBehaviour {
    [HideInInspector]
    public AudioSource audio;
    public AudioClip[] clips;

    // Use this for initialization
    void Start () {
        audio = GetComponent<AudioSource>();
	}
	
	public void Play(int index)
    {
        // In mode 5 a track that is still playing is not interrupted.
        if (PlayerPrefs.GetInt("Mode", 0) != 5 || !audio.isPlaying)
        {
            audio.volume = 0.4f;
            audio.clip = clips[index];
            audio.Play();
        }
    }

    public void PlayMenuTheme()
    {
        // May run before Start, so the source is fetched here if it is missing.
        if (audio == null)
        {
            audio = GetComponent<AudioSource>();
        }
        if (PlayerPrefs.GetInt("Mode", 0) == 5)
        {
            // The integer Range excludes its upper bound, so i is 0 or 1.
            int i = UnityEngine.Random.Range(0, 2);
            if (i == 1)
            {
                audio.clip = clips[5];
            }
            else
            {
                audio.clip = clips[6];
            }
            audio.volume = 0.5f;
            audio.Play();
            audio.loop = true;
        }
        else if (audio.clip.Equals(clips[5]) || !audio.isPlaying)
        {
            // Picks clip 7, 8 or 9.
            audio.clip = clips[UnityEngine.Random.Range(7, 10)];
            audio.volume = 0.5f;
            audio.Play();
            audio.loop = true;
        }
    }
    

    /// <summary>
    /// Fades out by 0.003 per frame after a one-frame wait. Starting from 0.5 this takes about 167
    /// frames. It must be run with StartCoroutine.
    /// </summary>
    public IEnumerator LowerVol()
    {
        yield return null;
        while (audio.volume > 0)
        {
            audio.volume -= 0.003f;
            yield return null;
        }
    }
}
