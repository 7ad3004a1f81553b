/*
 * Runs the game-mode selection screen. It works out which modes are unlocked, either by the best
 * distance in the previous mode or by a saved purchase flag, and which are playable, meaning under
 * their run limit or purchased. It shows this on the per-mode panels and stores the chosen mode.
 * Active rebuilds that state from PlayerPrefs through Init, then starts Running, which updates the
 * panels and play button for the current scroll page at each end of frame. The unlock and purchase
 * methods change counters or flags and then call Init again, so mode and canPlay stay in step with
 * storage.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameModeSelector : MonoBehaviour
{
	public RawImage[] isUnlockImage;

	public TextMeshProUGUI[] requirement;

	public TextMeshProUGUI[] energy;

	public GameObject[] unlockToPlay;

	public GameObject[] purchase;

	public GameObject[] modePanels;

	public GameObject[] certificate;

	public GameObject playButton;

	public GameObject modeSelector;

	public GameObject menu;

	public Sprite unlockSprite;

	public Sprite selectSprite;

	public ScrollSnapRect ssr;

	/// <summary>
	/// Entry i is true when mode i is unlocked by distance or by purchase; Init sets only entries 0
	/// to 5.
	/// </summary>
	[HideInInspector]
	public bool[] mode;

	/// <summary>
	/// Entry i is false when mode i is unlocked but its run count has reached its limit and it was
	/// not purchased.
	/// </summary>
	[HideInInspector]
	public bool[] canPlay;

	public MenuController mc;

	public GameController gc;

	public TopDistance record;

	public TitleManager tm;

	public TextMeshProUGUI[] topDistance;

	private bool isActivated;

	private int totalMode;

	/// <summary>
	/// One instance is reused by every iteration of Running instead of allocating a new one per
	/// frame.
	/// </summary>
	private WaitForEndOfFrame wait = new WaitForEndOfFrame();

	private void Awake()
	{
		// The arrays must exist before Init writes them. totalMode is still 0 here, so Init's
		// per-mode layout loop does nothing at this point.
		mode = new bool[10];
		canPlay = new bool[10];
		Init();
	}

	public void Active()
	{
		if (!GameController.GAME_STARTED)
		{
			// Captured before Init, because Init uses it both as the number of modes to lay out
			// and as the gate for modes 4 and 5.
			totalMode = GameController.TOTAL_MODE;
			OtherSFXPlayer.ClickSFX();
			modeSelector.active = true;
			menu.active = false;
			isActivated = true;
			Init();
			StartCoroutine(Running());
		}
	}

	public void Close()
	{
		OtherSFXPlayer.ClickSFX();
		menu.active = true;
		modeSelector.active = false;
		isActivated = false;
	}

	public void Select()
	{
		// The play button's sprite doubles as state: Running sets selectSprite only when the
		// current page is unlocked and playable.
		if (playButton.GetComponent<Image>().sprite.Equals(selectSprite))
		{
			OtherSFXPlayer.ClickSFX();
			SelectMode(ssr.GetCurrentPage());
		}
		else
		{
			int currentPage = ssr.GetCurrentPage();
			// The purchase array is offset by one from page numbers, so the prompt for page n is
			// purchase[n - 1].
			TweenScale bounce = purchase[currentPage - 1].GetComponent<TweenScale>();
			bounce.ResetToBeginning();
			bounce.Play();
		}
	}

	public void SelectMode(int mode)
	{
		// Besides switching the mode, this persists it as "Mode" and refreshes the best-distance
		// display and title for that mode.
		mc.Mode(mode);
		menu.active = true;
		PlayerPrefs.SetInt("Mode", mode);
		gc.UpdateTop();
		record.UpdateTop(mode);
		tm.SetTitle(mode);
		modeSelector.active = false;
	}

	public void PurchaseMode(int mode)
	{
		// This flag counts as an unlock in Init, hides the energy counter and exempts the mode
		// from the run-limit checks.
		PlayerPrefs.SetInt("UnlockedMode" + mode, 1);
		canPlay[mode] = true;
		unlockToPlay[mode].active = false;
		Init();
	}

	public void Init()
	{
		for (int i = 0; i < topDistance.Length; i++)
		{
			// "Top{i}" holds the best distance for mode i; 0 means never played, which is shown as
			// "Not Yet".
			int top = PlayerPrefs.GetInt("Top" + i, 0);
			if (top != 0)
			{
				topDistance[i].text = top + "m";
				// The certificate shows from 3333 upward, for example at 3333 but not at 3332.
				if (top >= 3333)
				{
					certificate[i].active = true;
				}
				else
				{
					certificate[i].active = false;
				}
			}
			else
			{
				topDistance[i].text = "Not Yet";
				certificate[i].active = false;
			}
		}
		// Mode n unlocks when the best distance in mode n-1 reaches that mode's requirement
		// constant, or when "UnlockedMode{n}" is 1.
		mode[0] = true;
		int previousTop = PlayerPrefs.GetInt("Top0", 0);
		if (previousTop >= GameController.FURY_MODE_REQUIRE || PlayerPrefs.GetInt("UnlockedMode1", 0) == 1)
		{
			mode[1] = true;
		}
		previousTop = PlayerPrefs.GetInt("Top1", 0);
		if (previousTop >= GameController.DARK_MODE_REQUIRE || PlayerPrefs.GetInt("UnlockedMode2", 0) == 1)
		{
			mode[2] = true;
		}
		previousTop = PlayerPrefs.GetInt("Top2", 0);
		if (previousTop >= GameController.EYE_MODE_REQUIRE || PlayerPrefs.GetInt("UnlockedMode3", 0) == 1)
		{
			mode[3] = true;
		}
		previousTop = PlayerPrefs.GetInt("Top3", 0);
		// && binds tighter than ||, so the purchase flag unlocks mode 4 even when totalMode is
		// below 5; the totalMode gate applies only to the distance path.
		if (totalMode >= 5 && previousTop >= GameController.INVISIBLE_MODE_REQUIRE || PlayerPrefs.GetInt("UnlockedMode4", 0) == 1)
		{
			mode[4] = true;
		}
		previousTop = PlayerPrefs.GetInt("Top4", 0);
		if (totalMode >= 6 && previousTop >= GameController.TITE_MODE_REQUIRE || PlayerPrefs.GetInt("UnlockedMode5", 0) == 1)
		{
			mode[5] = true;
		}
		// For an unlocked mode other than 0, the energy label shows the remaining runs, for
		// example limit 5 and count 2 show "3"; purchased modes hide it.
		for (int i = 0; i < totalMode; i++)
		{
			if (mode[i])
			{
				isUnlockImage[i].gameObject.active = false;
				requirement[i].gameObject.active = false;
				requirement[i].text = string.Empty;
				if (i != 0)
				{
					energy[i].gameObject.active = true;
					energy[i].text = MenuController.MODE_LITMIT[i] - MenuController.MODE_COUNT[i] + string.Empty;
				}
				if (PlayerPrefs.GetInt("UnlockedMode" + i, 0) == 1)
				{
					energy[i].gameObject.active = false;
				}
				continue;
			}
			// A locked mode hides its energy label, shows the lock and the requirement text, and
			// switches the play button to the unlock sprite; Running later overrides the button
			// per page.
			energy[i].gameObject.active = false;
			playButton.GetComponent<Image>().sprite = unlockSprite;
			requirement[i].gameObject.active = true;
			isUnlockImage[i].gameObject.active = true;
			if (i == 1)
			{
				requirement[i].text = "BEAT " + GameController.FURY_MODE_REQUIRE + "\nTO UNLOCK";
			}
			else if (i == 2)
			{
				requirement[i].text = "BEAT " + GameController.DARK_MODE_REQUIRE + "M\nIN FURY MODE\nTO UNLOCK";
			}
			else if (i == 3)
			{
				requirement[i].text = "BEAT " + GameController.EYE_MODE_REQUIRE + "M\nIN DARK MODE\nTO UNLOCK";
			}
			else if (i == 4)
			{
				requirement[i].text = "BEAT " + GameController.INVISIBLE_MODE_REQUIRE + "M\nIN EYE IN THE SKY MODE\nTO UNLOCK";
			}
			else if (i == 5)
			{
				requirement[i].text = "BEAT " + GameController.TITE_MODE_REQUIRE + "M\nIN INVISIBLE MODE\nTO UNLOCK";
			}
		}
		// Every mode starts playable. Modes 1 to 5 whose run count has reached the limit and that
		// are not purchased are then blocked, and they show their unlock-to-play prompt; mode 0 is
		// never blocked here.
		canPlay[0] = (canPlay[1] = (canPlay[2] = (canPlay[3] = (canPlay[4] = (canPlay[5] = true)))));
		if (MenuController.MODE_COUNT[1] >= MenuController.MODE_LITMIT[1] && PlayerPrefs.GetInt("UnlockedMode1", 0) == 0)
		{
			canPlay[1] = false;
			isUnlockImage[1].gameObject.active = true;
			playButton.GetComponent<Image>().sprite = unlockSprite;
			unlockToPlay[1].active = true;
		}
		if (MenuController.MODE_COUNT[2] >= MenuController.MODE_LITMIT[2] && PlayerPrefs.GetInt("UnlockedMode2", 0) == 0)
		{
			unlockToPlay[2].active = true;
			isUnlockImage[2].gameObject.active = true;
			playButton.GetComponent<Image>().sprite = unlockSprite;
			canPlay[2] = false;
		}
		if (MenuController.MODE_COUNT[3] >= MenuController.MODE_LITMIT[3] && PlayerPrefs.GetInt("UnlockedMode3", 0) == 0)
		{
			canPlay[3] = false;
			isUnlockImage[3].gameObject.active = true;
			playButton.GetComponent<Image>().sprite = unlockSprite;
			unlockToPlay[3].active = true;
		}
		if (totalMode >= 5 && MenuController.MODE_COUNT[4] >= MenuController.MODE_LITMIT[4] && PlayerPrefs.GetInt("UnlockedMode4", 0) == 0)
		{
			canPlay[4] = false;
			isUnlockImage[4].gameObject.active = true;
			playButton.GetComponent<Image>().sprite = unlockSprite;
			unlockToPlay[4].active = true;
		}
		if (totalMode >= 6 && MenuController.MODE_COUNT[5] >= MenuController.MODE_LITMIT[5] && PlayerPrefs.GetInt("UnlockedMode5", 0) == 0)
		{
			canPlay[5] = false;
			isUnlockImage[5].gameObject.active = true;
			playButton.GetComponent<Image>().sprite = unlockSprite;
			unlockToPlay[5].active = true;
		}
	}

	/// <summary>
	/// Costs 100 coins, so 250 leaves 150. It resets the current page's run count both in memory
	/// and in "ModeCount{page}", then refreshes the coin label. Below 100 coins it only shows a
	/// message.
	/// </summary>
	public void UnlockModeByCoin()
	{
		if (PlayerPrefs.GetInt("Coin", 0) < 100)
		{
			MessageDialog.Instance.ShowMessage("NOT ENOUGH COIN");
			return;
		}
		MessageDialog.Instance.ShowMessage("Thank you");
		int currentPage = ssr.GetCurrentPage();
		MenuController.MODE_COUNT[currentPage] = 0;
		PlayerPrefs.SetInt("ModeCount" + currentPage, 0);
		PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin", 0) - 100);
		mc.coin.text = PlayerPrefs.GetInt("Coin", 0) + string.Empty;
		canPlay[currentPage] = true;
		unlockToPlay[currentPage].active = false;
		Init();
	}

	public void UnlockModeByAds()
	{
		// Same reset of the run count as the coin path, but with no coin check and no deduction.
		int currentPage = ssr.GetCurrentPage();
		MenuController.MODE_COUNT[currentPage] = 0;
		PlayerPrefs.SetInt("ModeCount" + currentPage, 0);
		MessageDialog.Instance.ShowMessage("Thank you");
		canPlay[currentPage] = true;
		unlockToPlay[currentPage].active = false;
		Init();
	}

	private IEnumerator Running()
	{
		// Loops until Close clears isActivated or the selector panel is hidden; once a game
		// starts, this component destroys itself.
		while (isActivated)
		{
			if (GameController.GAME_STARTED)
			{
				Object.Destroy(this);
				break;
			}
			if (!isActivated)
			{
				yield return null;
				continue;
			}
			if (!modeSelector.active)
			{
				break;
			}
			int index = ssr.GetCurrentPage();
			for (int i = 0; i < modePanels.Length; i++)
			{
				GameObject panel = modePanels[i];
				// Only panels within one page of the current one stay active; for example, at page
				// 3 panels 2, 3 and 4 are shown.
				if (i >= index + 2 || i <= index - 2)
				{
					panel.active = false;
				}
				else
				{
					panel.active = true;
				}
			}
			// Unlocked and playable gives selectSprite; unlocked but over its run limit gives
			// unlockSprite, so Select bounces the purchase prompt; a locked mode hides the play
			// button entirely.
			if (mode[index])
			{
				if (canPlay[index])
				{
					playButton.gameObject.active = true;
					playButton.GetComponent<Image>().sprite = selectSprite;
					isUnlockImage[index].gameObject.active = false;
					requirement[index].gameObject.active = false;
					requirement[index].text = string.Empty;
				}
				else
				{
					playButton.gameObject.active = true;
					playButton.GetComponent<Image>().sprite = unlockSprite;
				}
			}
			else
			{
				playButton.gameObject.active = false;
				requirement[index].gameObject.active = true;
				isUnlockImage[index].gameObject.active = true;
				if (index == 1)
				{
					requirement[index].text = "BEAT " + GameController.FURY_MODE_REQUIRE + "M\nIN INFINITY MODE\nTO UNLOCK";
				}
				else if (index == 2)
				{
					requirement[index].text = "BEAT " + GameController.DARK_MODE_REQUIRE + "M\nIN FURY MODE\nTO UNLOCK";
				}
				else if (index == 3)
				{
					requirement[index].text = "BEAT " + GameController.EYE_MODE_REQUIRE + "M\nIN DARK MODE\nTO UNLOCK";
				}
				else if (totalMode >= 5 && index == 4)
				{
					requirement[index].text = "BEAT " + GameController.INVISIBLE_MODE_REQUIRE + "M\nIN EYE IN THE SKY MODE\nTO UNLOCK";
				}
				else if (totalMode >= 6 && index == 5)
				{
					requirement[index].text = "BEAT " + GameController.TITE_MODE_REQUIRE + "M\nIN INVISIBLE MODE\nTO UNLOCK";
				}
			}
			yield return wait;
		}
	}
}
