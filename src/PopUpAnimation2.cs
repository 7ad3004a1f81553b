/*
 * Announces newly unlocked game modes one at a time with a shrinking pop-up. Start loads five
 * unlock flags from PlayerPrefs into static fields. Update checks them every half second and
 * handles the first one equal to 1, in the order fury, dark, eye, invisible, tite. Show and Hide
 * then run the pop-up, and the showing flag they share holds back the next unlock until Hide has
 * finished.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopUpAnimation2 : MonoBehaviour
{
	private void Start()
	{
		// Being static, these flags are shared by every instance; a 1 marks an unlock still to
		// announce.
		PopUpAnimation2.darkModeUnlocked = PlayerPrefs.GetInt("DARK_MODE", 0);
		PopUpAnimation2.furyModeUnlocked = PlayerPrefs.GetInt("FURY_MODE", 0);
		PopUpAnimation2.eyeModeUnlocked = PlayerPrefs.GetInt("EYE_MODE", 0);
		PopUpAnimation2.invisibleModeUnlocked = PlayerPrefs.GetInt("INVISIBLE_MODE", 0);
		PopUpAnimation2.titeModeUnlocked = PlayerPrefs.GetInt("TITE_MODE", 0);
	}

	private void Update()
	{
		this.deltaTime = Time.deltaTime;
		// The next unlock waits until the pop-up on screen has hidden.
		if (this.time > 0f || this.showing)
		{
			// time keeps falling while a pop-up shows, so once showing clears it is usually below
			// zero, and the next check runs on the following frame rather than half a second
			// later.
			this.time -= this.deltaTime;
			return;
		}
		// Only one unlock is handled per check because each branch returns; if fury and dark are
		// both 1, fury comes first and dark follows at least half a second later.
		this.time = 0.5f;
		if (PopUpAnimation2.furyModeUnlocked == 1)
		{
			// The pop-up appears only if UnlockedMode1 is still 0, but the unlock is recorded,
			// selected and logged either way.
			if (PlayerPrefs.GetInt("UnlockedMode1", 0) == 0)
			{
				this.fury.active = true;
				base.StartCoroutine(this.Show());
			}
			// Storing 2 and clearing the static flag keeps this unlock from being handled again,
			// whether in this run or after a restart.
			PlayerPrefs.SetInt("FURY_MODE", 2);
			PlayerPrefs.Save();
			PopUpAnimation2.furyModeUnlocked = 0;
			this.gms.SelectMode(1);
			FireBaseManager.Instance.LogUnlockModeFury();
			return;
		}
		if (PopUpAnimation2.darkModeUnlocked == 1)
		{
			if (PlayerPrefs.GetInt("UnlockedMode2", 0) == 0)
			{
				this.dark.active = true;
				base.StartCoroutine(this.Show());
			}
			PlayerPrefs.SetInt("DARK_MODE", 2);
			PlayerPrefs.Save();
			PopUpAnimation2.darkModeUnlocked = 0;
			this.gms.SelectMode(2);
			FireBaseManager.Instance.LogUnlockModeDark();
			return;
		}
		if (PopUpAnimation2.eyeModeUnlocked == 1)
		{
			if (PlayerPrefs.GetInt("UnlockedMode3", 0) == 0)
			{
				this.eye.active = true;
				base.StartCoroutine(this.Show());
			}
			PlayerPrefs.SetInt("EYE_MODE", 2);
			PlayerPrefs.Save();
			PopUpAnimation2.eyeModeUnlocked = 0;
			this.gms.SelectMode(3);
			FireBaseManager.Instance.LogUnlockModeEyeInTheSky();
			return;
		}
		if (PopUpAnimation2.invisibleModeUnlocked == 1)
		{
			if (PlayerPrefs.GetInt("UnlockedMode4", 0) == 0)
			{
				this.invisible.active = true;
				base.StartCoroutine(this.Show());
			}
			PlayerPrefs.SetInt("INVISIBLE_MODE", 2);
			PlayerPrefs.Save();
			PopUpAnimation2.invisibleModeUnlocked = 0;
			this.gms.SelectMode(4);
			FireBaseManager.Instance.LogUnlockModeInvisible();
			return;
		}
		if (PopUpAnimation2.titeModeUnlocked == 1)
		{
			if (PlayerPrefs.GetInt("UnlockedMode5", 0) == 0)
			{
				this.tite.active = true;
				base.StartCoroutine(this.Show());
			}
			PlayerPrefs.SetInt("TITE_MODE", 2);
			PlayerPrefs.Save();
			PopUpAnimation2.titeModeUnlocked = 0;
			this.gms.SelectMode(5);
			FireBaseManager.Instance.LogUnlockModeThisIsTheEnd();
		}
	}

	/// <summary>
	/// Shrinks by 0.2 on x and y each frame from the scale of 3 that Hide leaves, reaching 1 after
	/// about ten frames, then snaps to exactly 1 and plays a sound.
	/// </summary>
	private IEnumerator Show()
	{
		this.showing = true;
		yield return new WaitForSeconds(0.2f);
		while (this.gameObject.transform.localScale.x > 1f)
		{
			this.gameObject.transform.localScale -= new Vector3(0.2f, 0.2f, 0f);
			yield return null;
		}
		OtherSFXPlayer.PlaySFX(0);
		this.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		base.StartCoroutine(this.Hide());
		yield break;
	}

	private IEnumerator Hide()
	{
		yield return new WaitForSeconds(2f);
		// Fades every image to transparent over one second, then waits that second before hiding
		// all five pop-up objects.
		for (int i = 0; i < this.images.Length; i++)
		{
			this.images[i].CrossFadeAlpha(0f, 1f, false);
		}
		yield return new WaitForSeconds(1f);
		this.dark.active = false;
		this.fury.active = false;
		this.eye.active = false;
		this.invisible.active = false;
		this.tite.active = false;
		// Position, a scale of 3 and full image opacity are restored at once, so the next Show
		// starts from the same state.
		this.gameObject.transform.position = Vector3.zero;
		this.gameObject.transform.localScale = new Vector3(3f, 3f, 3f);
		for (int i = 0; i < this.images.Length; i++)
		{
			this.images[i].CrossFadeAlpha(1f, 0f, false);
		}
		this.showing = false;
		yield break;
	}

	public GameObject dark;

	public GameObject fury;

	public GameObject eye;

	public GameObject invisible;

	public GameObject tite;

	public static int darkModeUnlocked;

	public static int furyModeUnlocked;

	public static int eyeModeUnlocked;

	public static int invisibleModeUnlocked;

	public static int titeModeUnlocked;

	public RawImage[] images;

	public GameModeSelector gms;

	private float time;

	private float deltaTime;

	private bool showing;
}
