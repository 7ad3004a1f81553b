/*
 * Runs the main menu from launch to game start. Awake chooses between a normal launch and a quick
 * restart from the saved "State", resets daily counters when the stored date is before today, and
 * offers a free reward every two hours. It then applies the saved mode and schedules Ready, which
 * either starts the game at once or opens the menu. Mode pushes a row of tuning values into
 * GameController and BlockGenerator and sets lighting. StartGame counts the play per mode and
 * stamps "LastTime", which this class and Log both read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using System.Diagnostics;

public class MenuController : MonoBehaviour {

	public GameController gc;
	public BlockGenerator bg;
	public GameObject waitingScene;
	public GameObject confirmQuitDialog;
	public GameObject modeSelector;
	public GameObject freeCoin, questPanel, giftPanel, blockGenerator, messageDialog;
	public GameObject newModePanel1, newModePanel2, newModePanel3, newModePanel4, newModePanel5;
	public GameObject moreCoin_Btn, dustPS, ratePanel;
	public Music themeMusic;

	private RawImage[] images;
	private TextMeshProUGUI[] texts;
	private Image[] imgs;
	public GameObject holder, misc;

	public TextMeshProUGUI coin, top;

	/// <summary>
	/// Plays per mode today, one slot per row of Mode's table; loaded in Awake and zeroed when the
	/// date changes.
	/// </summary>
	public static int[] MODE_COUNT = new int[] { 0, 0, 0, 0, 0, 0};

	private int mode;
	private bool isStarted;

	private bool quickStart;
	public EyeInTheSkyMode eitsm;

	public TweenRotation tr;
	public TweenPosition tp;


	public Animator mainMenu_Animator;

	/// <summary>
	/// Daily play limits per mode; the limit tests skip mode 0, so its entry is never checked.
	/// </summary>
	public static int[] MODE_LITMIT = new int[] {0, 15, 15, 15, 5, 5};

	private DateTime lastTime, now;

	public MeshRenderer defRoad;
	public Material[] road_mat;

	public MeshRenderer[] car_mat;
	Shader mobileShader, textShader, legacyShader, transparentShader;

	/// <summary>
	/// Awake lowers this to 0.1 for a quick restart, and Ready compares it against exactly 0.1f to
	/// decide whether to skip the menu.
	/// </summary>
	public float delay = 1.2f;

	void OnApplicationQuit() {
		PlayerPrefs.SetString ("State", "Quit");
	}

	void Awake() {
		// check last log to get new delay
		if (PlayerPrefs.GetString ("State", "Quit").Equals ("Quit")) {
			delay = 1.2f;
			themeMusic.PlayMenuTheme ();
			quickStart = false;
		} else if (!giftPanel.active) {
			quickStart = true;
			delay = 0.1f;
		} else if (PlayerPrefs.GetString ("State", "Quit").Equals ("IsPlaying")) {
			quickStart = true;
			delay = 0.1f;
		}

		// get log play
		for (int i = 0; i < MODE_COUNT.Length; i++) {
			MODE_COUNT [i] = PlayerPrefs.GetInt ("ModeCount" + i, 0);
		}

		now = System.DateTime.Now;
		string savedTime = PlayerPrefs.GetString ("LastTime", string.Empty);
		if (savedTime != string.Empty)
		{
			long binary = Convert.ToInt64(savedTime);
			lastTime = DateTime.FromBinary(binary);

			// Runs once per new calendar day: resets the ad and share turn counters, the daily
			// gift flag and every mode count, and moves "LastTime" to now.
			if (lastTime.Date.CompareTo (now.Date) < 0) {
				lastTime = System.DateTime.Now;
				PlayerPrefs.SetString ("LastTime", lastTime.ToBinary ().ToString ());

				PlayerPrefs.SetInt ("UnityAdsTurn", 0);
				PlayerPrefs.SetInt ("TapjoyTurn", 0);
				PlayerPrefs.SetInt ("SHARED?", 0);

				PlayerPrefs.SetInt("DailyGift", 0);

				for (int i = 0; i < MODE_COUNT.Length; i++) {
					MODE_COUNT [i] = 0;
					PlayerPrefs.SetInt ("ModeCount" + i, 0);
				}
			}

			// Checked after the day reset, which sets lastTime to now, so on the first launch of a
			// new day the two-hour reward is not granted here.
			if (now.Subtract (lastTime).TotalHours >= 2) {
				lastTime = System.DateTime.Now;
				PlayerPrefs.SetString ("LastTime", lastTime.ToBinary ().ToString ());
				PlayerPrefs.SetString ("Reward", "CanReceive");
			}
		}

		// The daily gift of 10 coins is granted once per day, including the first launch with no
		// stored time, since the flag defaults to 0.
		if (PlayerPrefs.GetInt("DailyGift", 0) == 0) {
			giftPanel.GetComponent<GiftAnimation> ().Set (10);
			PlayerPrefs.SetInt ("DailyGift", 1);
		}

		if (PlayerPrefs.GetString("Reward", "CanReceive").Equals("CanReceive")) {
			freeCoin.active = true;
		}

		waitingScene.active = true;
		Invoke ("FadeWaitingScene", delay);
		int tempMode = PlayerPrefs.GetInt ("Mode", 0);
		top.text = PlayerPrefs.GetInt ("Top" + tempMode, 0) + "m";

		coin.text = PlayerPrefs.GetInt ("Coin", 0) + "";

		Mode (tempMode);

		isStarted = true;

		messageDialog.active = true;
		// Example: mode 4 played 5 times today with no "UnlockedMode4" key hits its limit of 5,
		// which cancels the quick start and shows the energy message.
		if (tempMode != 0 && MODE_COUNT [tempMode] >= MODE_LITMIT [tempMode] && PlayerPrefs.GetInt ("UnlockedMode" + tempMode, 0) == 0) {
			quickStart = false;
			StartCoroutine (PlayLimit ());
		}
		StartCoroutine (Ready ());
	}

	void Start() {
	}

	public void Refresh() {
		// Moves the button left 45 units per digit: a four-digit balance such as 1250 places it at
		// x = 315 - 180 = 135.
		moreCoin_Btn.transform.localPosition = new Vector3 (315 - 45 * coin.text.Length, 637.9907f, 0);
	}

	public void Reward() {

		// Clearing "Reward" keeps the free-coin button hidden on later launches until Awake's
		// two-hour check sets it back.
		PlayerPrefs.SetString ("Reward", "null");

		int coinCount = 0;
		int playerType = Log.Instance.GetPlayerType ();
		// Player types come from Log: 1, 4 and 5 get 30 coins, 3 gets 25, 2 gets 20, and any other
		// value gets 10.
		if (playerType == 1 || playerType == 4 || playerType == 5) {
			coinCount = 30;
		}
		else if (playerType == 3) {
			coinCount = 25;
		}
		else if (playerType == 2) {
			coinCount = 20;
		} else {
			coinCount = 10;
		}

		giftPanel.GetComponent<GiftAnimation> ().Set (coinCount);
		freeCoin.active = false;
	}

	public void FreeCoin() {
		// Closes misc's child 4 if it is open, then shows the gift panel flagged as a rewarded
		// gift of 10 coins.
		GameObject store = this.misc.transform.GetChild (4).gameObject;
		if (store.active) {
			store.active = false;
		}
		holder.active = true;
		giftPanel.active = true;
		giftPanel.GetComponent<GiftAnimation> ().isRewarded = true;
		int coinCount = 10;
		giftPanel.GetComponent<GiftAnimation> ().rewardedAmount = coinCount;
	}

	private bool isLimited;
	IEnumerator PlayLimit() {
		// Waits just under the menu delay. isLimited then blocks Escape until the dialog closes
		// and misc's child 2 is inactive again.
		yield return new WaitForSeconds (delay - 0.1f);
		isLimited = true;
		MessageDialog.Instance.ShowMessage ("Out Of Energy <size=26>You can play another mode", 35.6f);
		while (MessageDialog.Instance.gameObject.active) {

			yield return null;
		}
		this.GetComponent<GameModeSelector> ().Active ();
		GameObject modeSelector = misc.transform.GetChild (2).gameObject;
		while (modeSelector.active) {
			yield return null;
		}
		isLimited = false;
	}

	List<MeshRenderer> mesh = new List<MeshRenderer>();
	// init the menu
	IEnumerator Ready() {
		yield return new WaitForSeconds (delay);
		isStarted = false;

		// The graphics hint shows on the second launch: the first launch moves the flag from -1 to
		// 0 after this check, and the next finds 0, shows the hint and sets 1.
		if (PlayerPrefs.GetInt ("MessageGraphics", -1) == 0) {
			MessageDialog.Instance.ShowMessage ("You can change graphics in Settings ", 37);
			PlayerPrefs.SetInt ("MessageGraphics", 1);
		}
			
		if (PlayerPrefs.GetInt ("MessageGraphics", -1) == -1) {
			PlayerPrefs.SetInt ("MessageGraphics", 0);
		}

		int index = PlayerPrefs.GetInt ("Mode", 0);
		// Same limit test as Awake; a limited mode or any visible new-mode panel keeps the menu
		// open with the menu theme.
		if (index != 0 && MODE_COUNT [index] >= MODE_LITMIT [index] && PlayerPrefs.GetInt ("UnlockedMode" + index, 0) == 0) {
			themeMusic.PlayMenuTheme ();
			quickStart = false;
		} else if (newModePanel1.active || newModePanel2.active || newModePanel3.active || newModePanel4.active || newModePanel5.active) {
			themeMusic.PlayMenuTheme ();
			quickStart = false;
		} else {
			quickStart = false;
			if (delay == 0.1f) {
				quickStart = true;
				DisableCanvas ();
				StartGame ();
			}
		}
		yield return new WaitForSeconds (0.1f);
		mainMenu_Animator.enabled = true;
		// The rate panel appears once, on the first non-quick launch after 10 total plays.
		if (!quickStart && Log.Instance.totalPlayCount >= 10 && PlayerPrefs.GetInt ("RatePanel", 0) == 0) {
			ratePanel.active = true;
			PlayerPrefs.SetInt ("RatePanel", 1);
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape) ) {
			if (isStarted || isLimited) {
				return;
			}
			// Finds the first active of misc's first five children. The checks below close one
			// thing per press, in this order: message dialog, rate panel, quest panel, that child,
			// and otherwise the quit dialog opens.
			Transform[] childs = new Transform[5];
			int index = -1;
			for (int i = 0; i < 5; i++) {
				childs [i] = misc.transform.GetChild (i);
				if (childs[i].gameObject.active) {
					index = i;
					break;
				}
			}
			if (messageDialog.active) {
				messageDialog.GetComponent<MessageDialog> ().Close ();
				return;
			}

			if (ratePanel.active) {
				ratePanel.active = false;
				return;
			}

			if (questPanel.active) {
				questPanel.active = false;
				return;
			}
			if (index != -1) {
				childs [index].gameObject.active = false;
				holder.gameObject.active = true;
			} else {
				confirmQuitDialog.active = true;
			}
		}
	}

	public void Quit() {
		// kill app
		Process.GetCurrentProcess ().Kill ();
	}

	public void CancelQuit() {
		OtherSFXPlayer.ClickSFX ();
		confirmQuitDialog.active = false;
	}

	public void Mode(int index) {

		mode = index;
		top.text = PlayerPrefs.GetInt ("Top" + index.ToString (), 0) + "M";
		PlayerPrefs.SetInt ("Mode", index);

		// Reset before the mode branches; only mode 5 turns dust on and swaps the road, and modes
		// 2 and 5 override these ambient colours.
		dustPS.active = false;

		defRoad.material = road_mat [0];

		RenderSettings.ambientEquatorColor = new Color(0, 0, 0);
		RenderSettings.ambientGroundColor = new Color (1, 1, 1);

		// Rows are modes 0 to 5, so index must stay in that range; mode 1, for example, sets
		// changeLaneRate 80, moveSpeed 60, distance_delta 39 and coinRate 25.
		int[,] modeData = new int[,] {
			//Change Lane Rate | Change Lane 2 Rate | Invisible Rate | Move Speed | Distance Delta | Coin Rate | Box Rate
			{10,		0,					0,				45,			40,			10,		0},// infinite
			{80,		0,					0,			60,			39,			25,	    0},// obstacle
			{10,		0,					0,				45,			39,		20,			0},// night
			{10,		0,					0,				43,			40,		20,			0},// eyeinthesky
			{20,		0,				30,				50,			39,			10,			0},
			{20,		0,					0,			50,			39,			10,			0}
		};

		gc.changeLaneRate = modeData [mode, 0];
		gc.changeLaneRate2 = modeData [mode, 1];
		gc.invisibleRate = modeData [mode, 2];
		gc.moveSpeed = modeData [mode, 3];
		bg.distance_delta = modeData [mode, 4];
		gc.coinRate = modeData [mode, 5];
		gc.boxRate = modeData [mode, 6];

		if (index == 0) {
			tp.to = new Vector3(-11.52f, 32.99f, -5.78f);
			tr.to = new Vector3(43.24286f, 437.9439f, 353.0782f);
			RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
			this.gc.light.gameObject.active = true;
			this.gc.carHeadLight1.gameObject.active = false;
			this.gc.carHeadLight2.gameObject.active = false;
			this.gc.pointLight.gameObject.active = false;
			this.gc.pointLight2.gameObject.active = false;
			this.gc.skyBox.material = gc.skyBox_Day;
		} else if (index == 1) {
			tp.to = new Vector3(-11.52f, 32.99f, -5.78f);
			tr.to = new Vector3(43.24286f, 437.9439f, 353.0782f);
			RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
			this.gc.light.gameObject.active = true;
			this.gc.carHeadLight1.gameObject.active = false;
			this.gc.carHeadLight2.gameObject.active = false;
			this.gc.pointLight.gameObject.active = false;
			this.gc.pointLight2.gameObject.active = false;
			this.gc.skyBox.material = gc.skyBox_Day;
		} else if (index == 2) {
			tp.to = new Vector3(-11.52f, 32.99f, -5.78f);
			tr.to = new Vector3(43.24286f, 437.9439f, 353.0782f);
			this.gc.light.gameObject.active = false;
			this.gc.carHeadLight1.gameObject.active = true;
			this.gc.carHeadLight2.gameObject.active = true;
			this.gc.pointLight.gameObject.active = true;
			this.gc.pointLight2.gameObject.active = true;
			this.gc.skyBox.material = gc.skyBox_Night;
			RenderSettings.ambientLight = new Color(0.04f, 0.04f, 0.04f);
			RenderSettings.ambientGroundColor = new Color (0, 0, 0);
		} else if (index == 3) {
			tp.to = new Vector3(30f, 70, 0);
			tr.to = new Vector3(90, 90f, 0);
			RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
			this.gc.light.gameObject.active = true;
			this.gc.carHeadLight1.gameObject.active = false;
			this.gc.carHeadLight2.gameObject.active = false;
			this.gc.pointLight.gameObject.active = false;
			this.gc.pointLight2.gameObject.active = false;
			this.gc.skyBox.material = gc.skyBox_Day;
		} else if (index == 4) {
			tp.to = new Vector3(-11.52f, 32.99f, -5.78f);
			tr.to = new Vector3(43.24286f, 437.9439f, 353.0782f);
			RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
			this.gc.light.gameObject.active = true;
			this.gc.carHeadLight1.gameObject.active = false;
			this.gc.carHeadLight2.gameObject.active = false;
			this.gc.pointLight.gameObject.active = false;
			this.gc.pointLight2.gameObject.active = false;
			this.gc.skyBox.material = gc.skyBox_Day;
		} else if (index == 5) {
			dustPS.active = true;
			tp.to = new Vector3(-11.52f, 32.99f, -5.78f);
			tr.to = new Vector3(43.24286f, 437.9439f, 353.0782f);
			RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
			RenderSettings.ambientSkyColor = new Color (0.2867647f, 0.05060553f, 0.05060553f);
			RenderSettings.ambientEquatorColor = new Color (1f, 0.6413794f, 0f);
			RenderSettings.ambientGroundColor = new Color (0.4558824f, 0.3195647f, 0.04692906f);
			this.gc.light.gameObject.active = true;
			this.gc.carHeadLight1.gameObject.active = false;
			this.gc.carHeadLight2.gameObject.active = false;
			this.gc.pointLight.gameObject.active = false;
			this.gc.pointLight2.gameObject.active = false;
			this.gc.skyBox.material = gc.skyBox_Red;
			defRoad.material = road_mat [1];
		}
		themeMusic.PlayMenuTheme ();
	}

	void FadeWaitingScene() {
		if (PlayerPrefs.GetInt ("Mode", 0) == 2) {
			FadeScene.Instance.FadeOut (true);
		} else {
			FadeScene.Instance.FadeOut (false);
		}
	}

	public void StartGame() {
		// Awake sets isStarted and Ready clears it after the delay, so presses during the opening
		// wait are ignored.
		if (isStarted) {
			return;
		}
		if (mode == 3) {
			StartCoroutine (eitsm.Active ());
		}
		isStarted = true;
		gc.StartGame (quickStart);

		// The per-mode count feeds the daily limit checks in Awake and Ready on the next launch.
		MODE_COUNT [mode]++;
		PlayerPrefs.SetInt ("ModeCount" + mode, MODE_COUNT [mode]);

		this.gc.pointLight2.gameObject.active = false;

		// "LastTime" is updated on every start, so Log's last play time and Awake's day and
		// two-hour checks all measure from here.
		lastTime = System.DateTime.Now;
		PlayerPrefs.SetString ("LastTime", lastTime.ToBinary ().ToString ());

		PlayerPrefs.Save ();
		DisableCanvas ();

	}

	/// <summary>
	/// Hides holder's first five children two seconds apart, after a one-second pause unless
	/// quick-started, then hides holder and misc.
	/// </summary>
	IEnumerator DisableUI() {
		if (!quickStart) {
			yield return new WaitForSeconds (1);
		}
		{
			for (int i = 0; i < 5; i++) {
				this.holder.transform.GetChild (i).gameObject.SetActive (false);
				yield return new WaitForSeconds (2);
			}
		}

		yield return null;
		holder.SetActive (false);

		yield return null;
		misc.SetActive (false);
	}

	void DisableCanvas() {
		Handle.SetActiveSafe (holder, false);
		Handle.SetActiveSafe (misc, false);
	}
}
