/*
 * Slows game time for a set span and ramps it back to normal, with a one-time prompt that lets the
 * first slowdown be skipped by tapping. StartBulletTime records the span and rate, Update raises
 * the rate each frame until the span elapses, and StopBulletTime hands the final return to the
 * SetToNormal coroutine. Time.fixedDeltaTime is always scaled with Time.timeScale, so physics
 * keeps 50 steps per real second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletTime : MonoBehaviour
{
	[HideInInspector]
	public float time, currentTime, rate, delay;
    [HideInInspector]
	public bool isBulletTime;

	public static BulletTime Instance{ get; set;}

    public GameObject touchText;
    [HideInInspector]
    public bool first;
    void Start()
	{
		Instance = this;
	}
	public void StartBulletTime(float time, float rate)
	{
		this.rate = rate;
		this.time = time;
        Time.timeScale = rate;
        Time.fixedDeltaTime = 0.02F * Time.timeScale;
        isBulletTime = true;
	}

    /// <summary>
    /// Unlike the two-argument overload, this leaves timeScale untouched; Update waits out the
    /// delay before it starts applying rate.
    /// </summary>
    public void StartBulletTime(float time, float rate, float delay)
    {
        this.rate = rate;
        this.time = time;
        this.delay = delay;
        isBulletTime = true;
    }

    IEnumerator SetToNormal()
    {
        float rate = Time.timeScale;
        //Soft return to 1 timescale
        while (Time.timeScale < 1)
        {
            // Time.deltaTime shrinks with the scale, so the climb starts slowly and speeds up as
            // the scale rises.
            rate += 2 * Time.deltaTime;
            Time.timeScale = rate;
            Time.fixedDeltaTime = 0.02F * Time.timeScale;
            yield return null;
        }
        //Set timescale to a normal time
        Time.timeScale = 1;
        Time.fixedDeltaTime = 0.02F;
    }

    float time2 = 0.5f;

	public void StopBulletTime()
    {
        StartCoroutine(SetToNormal());

        currentTime = 0;
        time = 0;
		rate = 0;
		isBulletTime = false;
    }

	void Update()
	{		
        if(isBulletTime)
        {
            if(!first)
            {
                // Taps count only after the first 0.5 seconds of scaled time have passed.
                if (time2 > 0)
                {
                    time2 -= Time.deltaTime;
                }
                else
                {
                    if (Input.GetButtonDown("Fire1"))
                    {
                        touchText.SetActive(false);
                        first = true;
                        StopBulletTime();
                        return;
                    }
                }
            }

            if (delay > 0)
            {
                delay -= Time.deltaTime;
                return;
            }

            // The rate climbs by 0.5 per scaled second and is capped at 1, so starting from 0.2 it
            // needs 1.6 scaled seconds to reach normal speed.
            rate += 0.5f*Time.deltaTime;
            if (rate > 1)
            {
                rate = 1;
            }

            Time.timeScale = rate;
            Time.fixedDeltaTime = 0.02F * Time.timeScale;

            if (Time.timeScale == rate)
			{
			    currentTime += Time.deltaTime;
			}

            if (currentTime > time)
            {
                if(!first)
                {
                    touchText.SetActive(false);
                    first = true;
                }

                StopBulletTime();
            }
        }    
	}
}
