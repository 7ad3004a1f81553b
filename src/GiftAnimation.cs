/*
 * Plays the gift-opening sequence. Get starts Open, which grows the gift and then runs Flash.
 * Flash hides the gift, flashes the screen, counts coins up in ten steps, saves them, fades out
 * and disables the object. OnDisable restores the starting visuals, and Set can fix the reward in
 * place of a random one.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftAnimation : MonoBehaviour
{
	public GameObject gift;

	public GameObject shadow;

	public GameObject bg;

	public GameObject misc;

	public ParticleSystem ps;

	public RawImage flash;

	public MenuController mc;

	public AudioSource sfx;

	public TextMeshProUGUI amount;

	public bool isRewarded;

	public int rewardedAmount;

	public AudioClip[] clips;

	private void Start()
	{
	}

	/// <summary>
	/// Sets a fixed amount of 10 without showing the object; the overload below also activates it,
	/// and shows misc during a game.
	/// </summary>
	public void Set()
	{
		isRewarded = true;
		rewardedAmount = 10;
	}

	public void Set(int amount)
	{
		isRewarded = true;
		rewardedAmount = amount;
		base.gameObject.active = true;
		if (GameController.GAME_STARTED)
		{
			misc.active = true;
		}
	}

	public void Get()
	{
		StartCoroutine(Open());
	}

	public IEnumerator Open()
	{
		gift.GetComponent<TweenPosition>().enabled = false;
		// The gift grows by 0.1 per frame; from the OnDisable scale of 1.03902 it reaches 2 after
		// ten frames.
		while (gift.transform.localScale.x < 2f)
		{
			gift.transform.localScale += new Vector3(0.1f, 0.1f, 0.1f);
			yield return null;
		}
		StartCoroutine(Flash());
	}

	public IEnumerator Flash()
	{
		sfx.PlayOneShot(clips[0]);
		gift.active = false;
		shadow.active = false;
		flash.gameObject.active = true;
		flash.CrossFadeAlpha(0f, 1f, false);
		ps.Play();
		sfx.PlayOneShot(clips[1]);
		// Random.Range with ints excludes the upper bound, giving 3 to 9. A fixed reward replaces
		// it once and is then cleared.
		int amount = Random.Range(3, 10);
		if (isRewarded)
		{
			amount = rewardedAmount;
			isRewarded = false;
		}
		mc.coin.transform.localScale = new Vector3(1.6f, 1.6f, 0.26f);
		this.amount.gameObject.active = true;
		// The label shows ten times amount because the loop adds amount ten times; for example,
		// amount 5 shows 50 and adds 5 coins every 0.1 seconds.
		this.amount.text = amount * 10 + " <size=190><sprite=0>";
		int coin = PlayerPrefs.GetInt("Coin", 0);
		ChooseCar cc = mc.GetComponent<ChooseCar>();
		for (int j = 0; j < 10; j++)
		{
			coin += amount;
			mc.coin.text = coin + string.Empty;
			mc.Refresh();
			yield return new WaitForSeconds(0.1f);
		}
		// The total is read once before the count-up and saved only after it.
		PlayerPrefs.SetInt("Coin", coin);
		yield return new WaitForSeconds(1f);
		mc.coin.transform.localScale = new Vector3(1.416169f, 1.416169f, 0.185f);
		// The ChooseCar label is updated only when that component exists on the menu controller's
		// object.
		if (cc != null)
		{
			cc.coin.text = coin + "<size=170><sprite=0>";
		}
		bg.GetComponent<RawImage>().CrossFadeAlpha(0f, 1f, false);
		this.amount.CrossFadeAlpha(0f, 1f, false);
		yield return new WaitForSeconds(0.5f);
		base.gameObject.active = false;
		if (GameController.GAME_STARTED)
		{
			misc.active = false;
		}
	}

	/// <summary>
	/// Restores visibility, the tween, the scale and the alphas, the alphas with a zero-duration
	/// fade, so the next opening starts from the same state.
	/// </summary>
	private void OnDisable()
	{
		amount.gameObject.active = false;
		gift.gameObject.active = true;
		shadow.gameObject.active = true;
		gift.GetComponent<TweenPosition>().enabled = true;
		gift.transform.localScale = new Vector3(1.03902f, 1.03902f, 0.7181143f);
		flash.CrossFadeAlpha(1f, 0f, false);
		bg.GetComponent<RawImage>().CrossFadeAlpha(1f, 0f, false);
		flash.gameObject.active = false;
	}
}
