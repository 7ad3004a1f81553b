/*
 * Handles a timed gift. The last gift time is stored under "Time" as a DateTime binary string. On
 * first launch Start records the current time, and on later starts, if waitingTime minutes have
 * passed, it opens the gift panel and resets the time. The check runs only once, from Start.
 */
using System;
using UnityEngine;

public class Gift : MonoBehaviour
{
	private DateTime lastTime;

	public MenuController mc;

	public SoundManagement sm;

	public GameObject giftPanel;

	[SerializeField]
	private int waitingTime;

	private void Start()
	{
		// "0" means nothing is saved yet; recording the current time then means the first gift
		// comes only after waitingTime minutes.
		long savedTime = Convert.ToInt64(PlayerPrefs.GetString("Time", "0"));
		if (savedTime == 0L)
		{
			PlayerPrefs.SetString("Time", DateTime.Now.ToBinary().ToString());
			PlayerPrefs.Save();
			savedTime = Convert.ToInt64(PlayerPrefs.GetString("Time"));
			lastTime = DateTime.FromBinary(savedTime);
		}
		else
		{
			lastTime = DateTime.FromBinary(savedTime);
		}
		Check();
	}

	private void OnEnable()
	{
	}

	private bool Check()
	{
		DateTime now = DateTime.Now;
		TimeSpan timeSpan = now.Subtract(lastTime);
		// For example, waitingTime 60 with 75 minutes elapsed gives -15, which is clamped to 0 and
		// triggers GetGift.
		double minutesLeft = waitingTime - timeSpan.TotalMinutes;
		if (minutesLeft < 0.0)
		{
			minutesLeft = 0.0;
		}
		if (minutesLeft == 0.0)
		{
			GetGift();
		}
		if (timeSpan.TotalMinutes >= waitingTime)
		{
			return true;
		}
		return false;
	}

	private void OpenGift()
	{
		giftPanel.active = true;
	}

	public void GetGift()
	{
		// During a game nothing happens and the stored time is kept, so the gift stays pending for
		// the next Start.
		if (!GameController.GAME_STARTED)
		{
			OtherSFXPlayer.PlaySFX(5);
			OpenGift();
			lastTime = DateTime.Now;
			PlayerPrefs.SetString("Time", DateTime.Now.ToBinary().ToString());
			PlayerPrefs.Save();
		}
	}
}
