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
		long num = Convert.ToInt64(PlayerPrefs.GetString("Time", "0"));
		if (num == 0L)
		{
			PlayerPrefs.SetString("Time", DateTime.Now.ToBinary().ToString());
			PlayerPrefs.Save();
			num = Convert.ToInt64(PlayerPrefs.GetString("Time"));
			lastTime = DateTime.FromBinary(num);
		}
		else
		{
			lastTime = DateTime.FromBinary(num);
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
		double num = (double)waitingTime - timeSpan.TotalMinutes;
		if (num < 0.0)
		{
			num = 0.0;
		}
		if (num == 0.0)
		{
			GetGift();
		}
		if (timeSpan.TotalMinutes >= (double)waitingTime)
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
