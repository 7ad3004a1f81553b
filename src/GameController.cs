/*
 * Runs one session of a lane-based endless driving game. Start loads the saved mode, the best
 * distance and the unlock flags from PlayerPrefs, and StartGame enables the player and camera for
 * that mode. FixedUpdate then advances the distance meter, raising speed and difficulty at set
 * distances, and ShowResult, called when a run ends, saves the record and coins and advances quest
 * progress. NitroBoost and Slow ramp the player's moveSpeed away and back, and they cancel each
 * other through the shared speedingUp, isGoingSlow, isResurected and currentSpeed fields. After a
 * run, Ads_Continue resumes it once, Restart reloads the scene and may show an interstitial ad,
 * and DoubleCoin multiplies the earned coins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using Firebase.Analytics;
using System;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Gates the last two unlocks in UpdateMeter: the INVISIBLE_MODE flag needs at least 5 and the
    /// TITE_MODE flag needs at least 6.
    /// </summary>
    public static int TOTAL_MODE = 6;
    /// <summary>
    /// Counts restarts since the last interstitial ad. Being static, it survives the scene reload
    /// done by ReloadGame, and Restart sets it back to 0 when an ad is shown.
    /// </summary>
    public static int PLAY_COUNT = 0;
    /// <summary>
    /// Restarts needed before an interstitial can show. Restart assigns it again after every ad,
    /// based on Log.Instance.playerType.
    /// </summary>
    public static int RATE = 6;
    /// <summary>
    /// Metres to reach in one mode to set that mode's unlock flag in UpdateMeter. ShowResult also
    /// uses these values for the "more to unlock" message.
    /// </summary>
    public static int FURY_MODE_REQUIRE = 2222;
    public static int DARK_MODE_REQUIRE = 2222;
    public static int EYE_MODE_REQUIRE = 2222;
    public static int INVISIBLE_MODE_REQUIRE = 199;
    public static int TITE_MODE_REQUIRE = 199;
    /// <summary>
    /// False on the title screen (set in Start) and true once StartGame runs.
    /// </summary>
    public static bool GAME_STARTED = false;

    /// <summary>
    /// Filled in Start with the six tables in the same order as the mode numbers, so nitro[mode]
    /// picks the boost table for the current mode.
    /// </summary>
    public static ArrayList nitro = new ArrayList();
    /// <summary>
    /// Boost table read by NitroBoost. The row is the phase, travelDistance / 1111 capped at 3, and
    /// the column is the boost type; the value is added to moveSpeed. Example: at 2500 m the phase
    /// is 2, and type 1 gives +10. Column 3 is negative and slows the car.
    /// </summary>
    public static int[,] nitro_IM =
    {
        {6,8,10,-3},
        {6,8,10,-8},
        {9,10,11,-12},
        {10,11,12,-15}
    };
    /// <summary>
    /// Same layout as nitro_IM; stored at index 1 of nitro.
    /// </summary>
    public static int[,] nitro_FM =
    {
        {5,6,7,-3},
        {6,7,8,-8},
        {7,8,9,-12},
        {6,7,8,-15}
    };
    /// <summary>
    /// Same layout as nitro_IM; stored at index 2 of nitro.
    /// </summary>
    public static int[,] nitro_DM =
    {
        {5,6,7,-3},
        {6,7,8,-8},
        {7,8,9,-12},
        {5,6,7,-15}
    };
    /// <summary>
    /// Same layout as nitro_IM; stored at index 3 of nitro.
    /// </summary>
    public static int[,] nitro_EM =
    {
        {6,8,10,-3},
        {8,10,12,-8},
        {9,11,13,-12},
        {6,8,10,-15}
    };
    /// <summary>
    /// Same layout as nitro_IM; stored at index 4 of nitro.
    /// </summary>
    public static int[,] nitro_INVM =
    {
        {6,8,10,-3},
        {9,11,14,-8},
        {9,11,13,-12},
        {6,8,10,-15}
    };
    /// <summary>
    /// Same layout as nitro_IM; stored at index 5 of nitro.
    /// </summary>
    public static int[,] nitro_TITE =
    {
        {6,8,10,-3},
        {8,10,12,-8},
        {9,11,13,-12},
        {6,8,10,-15}
    };
    public Camera main;
    public PlayerController pc;
    public BlockGenerator bg;
    public SpeedClock speedClock;

    public Extension extension;
    public Music backGroundMusic;
    public ParticleSystem coinPS;
    public ParticleSystem[] otherPS;
    /// <summary>
    /// One flag per quest index, set when ShowResult counts that quest. A second ShowResult in the
    /// same scene, after a continue, cannot count it again. The array is recreated when the scene
    /// reloads.
    /// </summary>
    bool[] isFinishedMission = new bool[20];

    public Transform player;
    public Transform L_Player;
    public Transform R_Player;
    public Animator L_Animator;
    public Animator R_Animator;
    public Animator defaultRoadAnimator;
    /// <summary>
    /// Reused by UpdateMeter for the distance text, being cleared each time rather than allocated
    /// anew.
    /// </summary>
    StringBuilder sb = new StringBuilder(); //make things faster

    public GameObject maincanvas;
    public GameObject ui;
    public GameObject resultScene;
    public GameObject pauseScene;
    public GameObject continuePanel;
    public GameObject topPanel;
    public GameObject doubleCoinPanel;
    public GameObject notifyPanel;
    public GameObject restartBtn;
    public GameObject gameModes;
    public GameObject questPanel;
    public GameObject titleUI;

    public TextMeshProUGUI distanceMeter;
    public TextMeshProUGUI top;
    public TextMeshProUGUI coinText;

    public TextMeshProUGUI Result_DistanceMeter;
    public TextMeshProUGUI Result_TopDistance;
    public TextMeshProUGUI Result_DistanceMeter2;
    public TextMeshProUGUI Result_TopDistance2;

    public TextMeshProUGUI earnedCoin_Text;
    public Image coinIcon;
    public Sprite[] multiply_Coin_Sprites;

    /// <summary>
    /// Metres travelled this run, copied from last in UpdateMeter.
    /// </summary>
    private int travelDistance = 0;
    /// <summary>
    /// Best distance for the current mode. It is loaded from "Top" + mode and raised live in
    /// UpdateMeter once the run passes it.
    /// </summary>
    private int topDistance = 0;
    private int coin;
    /// <summary>
    /// Difficulty values written by SetDifficulty at the 1111, 2222 and 3333 m tiers.
    /// </summary>
    public int invisibleRate = 0;
    public int coinRate = 0;
    public int boxRate = 0;

    [HideInInspector]
    public bool darkMode;
    [HideInInspector]
    public bool furyRoad;
    [HideInInspector]
    public bool normalMode;
    [HideInInspector]
    public bool speedingUp;

    public  Material skyBox_Day;
    public  Material skyBox_Night;
    public  Material skyBox_Red;
    /// <summary>
    /// Music volume saved when pausing, so that unpausing restores it.
    /// </summary>
    private float lastVol = 0.4f;

    public Light light;
    public Light carHeadLight1;
    public Light carHeadLight2;
    public Light pointLight;
    public Light pointLight2;
    public Skybox skyBox;
    public int changeLaneRate = 10;
    public int changeLaneRate2 = 15;
    /// <summary>
    /// Set by Ads_Continue. It blocks a second continue and a restart, and it cancels a running
    /// NitroBoost or Slow.
    /// </summary>
    [HideInInspector] public bool isResurected;
    [HideInInspector] public bool isGoingSlow;
    [HideInInspector] public bool canSave;
    /// <summary>
    /// Used only by quest 13: the distance already counted at the first ShowResult of this scene,
    /// so that a result after a continue subtracts only the new metres.
    /// </summary>
    int totalMeter;
    /// <summary>
    /// Mode index 0–5 from "Mode". It selects the nitro table, the music, the difficulty tiers and
    /// the mode-specific quests.
    /// </summary>
    int mode;
    [HideInInspector]   public int totalCoin;

    [SerializeField]
    public int moveSpeed = 45;
    int furyModeUnlocked = 0;
    int darkModeUnlocked = 0;
    int eyeModeUnlocked = 0;
    int invisibleModeUnlocked = 0;
    int titeModeUnlocked=0;
    /// <summary>
    /// Chosen in ShowResult from 0 to 2. It picks the multiplier sprite, and AddCoin multiplies by
    /// this value + 2 (×2 to ×4).
    /// </summary>
    int multiply_Coin_Choice = 0;
    bool isRestarted;
    DateTime lastTime;
    DateTime now;
    /// <summary>
    /// Ensures the NEW BEST text and effects fire only once per run.
    /// </summary>
    bool beatTheBest;
    /// <summary>
    /// The speed held before a boost. UpdateMeter raises it during a boost, so the boost returns to
    /// the higher baseline.
    /// </summary>
    int currentSpeed;
    /// <summary>
    /// Highest whole metre that UpdateMeter has already processed.
    /// </summary>
    int last = 0;
    void Start()
    {
        maincanvas.SetActive(false);
        ui.SetActive(true);
        // Particles stay in local space on the title screen; StartGame switches them to world
        // space once driving begins.
        for (int i = 0, length = otherPS.Length; i < length; i++)
        {
            otherPS[i].simulationSpace = ParticleSystemSimulationSpace.Local;
        }
        // The order of these Adds defines nitro's index, and so must match the mode numbers.
        nitro.Add(nitro_IM);
        nitro.Add(nitro_FM);
        nitro.Add(nitro_DM);
        nitro.Add(nitro_EM);
        nitro.Add(nitro_INVM);
        nitro.Add(nitro_TITE);

        GAME_STARTED = false;
        mode = PlayerPrefs.GetInt("Mode", 0);

        // Each mode keeps its own best under the key "Top" + mode, e.g. "Top2".
        topDistance = PlayerPrefs.GetInt("Top" + mode, 0); //get Top
        coin = PlayerPrefs.GetInt("Coin", 0);
        // Only the right animator is fetched at runtime; L_Animator must already be set in the
        // Inspector.
        R_Animator = R_Player.gameObject.GetComponent<Animator>();
        L_Animator.SetBool("Show", true);
        R_Animator.SetBool("Show", true);
        top.text = "Top " + topDistance + "m";
        furyModeUnlocked = PlayerPrefs.GetInt("FURY_MODE", 0);
        darkModeUnlocked = PlayerPrefs.GetInt("DARK_MODE", 0);
        eyeModeUnlocked = PlayerPrefs.GetInt("EYE_MODE", 0);
        invisibleModeUnlocked = PlayerPrefs.GetInt("INVISIBLE_MODE", 0);
        titeModeUnlocked = PlayerPrefs.GetInt("TITE_MODE", 0);
    }
    /// <summary>
    /// Called through Invoke 0.1 s after StartGame hides the particles, so they reappear only after
    /// the switch to world space.
    /// </summary>
    void ActiveParticle()
    {
        for (int i = 0, length = otherPS.Length; i < length; i++)
        {
            otherPS[i].gameObject.SetActive(true);
            otherPS[i].Play();
        }
    }
    /// <summary>
    /// Starts driving. With quickStart false, the camera tweens into place. With quickStart true,
    /// the player and camera are placed directly, and mode 3 gets a camera looking straight down
    /// (pitch 90).
    /// </summary>
    public void StartGame(bool quickStart)
    {
        defaultRoadAnimator.enabled = false;
        maincanvas.SetActiveSafe(true);
        for (int i = 0, length = otherPS.Length; i < length; i++)
        {
            otherPS[i].simulationSpace = ParticleSystemSimulationSpace.World;
            otherPS[i].gameObject.SetActive(false);
        }
        // Invoke goes by method name, so renaming ActiveParticle stops it from being called
        // without any compile error.
        Invoke("ActiveParticle", 0.1f);
        Log.Instance.PlayCount();
        StartCoroutine(ShowQuests());
        GAME_STARTED = true;
        pc.enabled = true;
        // The mode is read again because the player may have changed it on the title screen after
        // Start ran.
        mode = PlayerPrefs.GetInt("Mode", 0);
        backGroundMusic.Play(mode);
        // The generator receives the same mode so that its blocks match the music and the nitro
        // table.
        GetComponentInChildren<BlockGenerator>().mode = mode;
        if (!quickStart)
        {
            main.GetComponent<TweenRotation>().enabled = true;
            main.GetComponent<TweenPosition>().enabled = true;
        }
        else
        {
            pc.GetComponent<TweenPosition>().enabled = false;
            pc.gameObject.transform.position = new Vector3(-17, 0, 0);
            if (mode != 3)
            {
                main.transform.position = new Vector3(-11.52f, 32.99f, -5.78f);
                main.transform.eulerAngles = new Vector3(43.24286f, 437.9439f, 353.0782f);
            }
            else
            {
                main.transform.position = new Vector3(30, 70, 0);
                main.transform.eulerAngles = new Vector3(90, 90, 0);
            }
        }
        ActiveUI();
        StartCoroutine(speedClock.UpdateSpeed(moveSpeed));
    }

    /// <summary>
    /// Reloads the displayed best for whatever mode is currently saved, for use after the mode
    /// selection changes.
    /// </summary>
    public void UpdateTop()
    {
        var mode = PlayerPrefs.GetInt("Mode", 0);
        topDistance = PlayerPrefs.GetInt("Top" + mode, 0);
        top.text = "Top " + topDistance + "m";
    }
    /// <summary>
    /// Adds to the run's coin count only; nothing is stored in PlayerPrefs until ShowResult.
    /// </summary>
    public void UpdateCoin(int coin)
    {
        totalCoin += coin;
        coinText.text = totalCoin.ToString();
    }
    void ActiveUI()
    {
        for (int i = 0, length = otherPS.Length; i < length; i++)
        {
            otherPS[i].Play();
        }
        titleUI.SetActive(false);
        ui.SetActiveSafe(true);
        StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
    }
    /// <summary>
    /// Saves quest progress only if a partial step set canSave. Reloading the scene resets every
    /// instance field, while the static counters survive.
    /// </summary>
    void ReloadGame()
    {
        if (canSave)
            Quest.Instance.Save();
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Ends a run. It sets up the coin-multiplier offer, stores the best distance and the coins,
    /// and steps through quests 0–14, opening the quest view once if any quest finished.
    /// </summary>
    public  void ShowResult()
    {

        // With no coins earned there is nothing to multiply, so the double-coin offer is hidden.
        if (totalCoin == 0)
            doubleCoinPanel.SetActive(false);
        else
        {
            multiply_Coin_Choice = UnityEngine.Random.Range(0, 3);
            doubleCoinPanel.GetComponentInChildren<Image>(true).sprite = multiply_Coin_Sprites[multiply_Coin_Choice];
        }
        
        // Without braces, this outer if governs the whole else-if chain. The hint shows only while
        // the next mode is still locked, the run is past 400 m, and both the best and the run are
        // short of the requirement. Example: mode 0 at 1500 m shows "722 more to unlock new mode".
        // Mode 5 has no branch.
        if (PlayerPrefs.GetInt("UnlockedMode" + (mode + 1), 0) == 0)
            if (mode == 0)
            {
                if (topDistance < FURY_MODE_REQUIRE && travelDistance < FURY_MODE_REQUIRE && travelDistance > 400)
                {
                    notifyPanel.SetActive(true);
                    notifyPanel.GetComponentInChildren<TextMeshProUGUI>().text = (FURY_MODE_REQUIRE - travelDistance) + " more to unlock new mode";
                }
            }
            else if (mode == 1)
            {
                if (topDistance < DARK_MODE_REQUIRE && travelDistance < DARK_MODE_REQUIRE && travelDistance > 400)
                {
                    notifyPanel.SetActive(true);
                    notifyPanel.GetComponentInChildren<TextMeshProUGUI>().text = (DARK_MODE_REQUIRE - travelDistance) + " more to unlock new mode";
                }
            }
            else if (mode == 2)
            {
                if (topDistance < EYE_MODE_REQUIRE && travelDistance < EYE_MODE_REQUIRE && travelDistance > 400)
                {
                    notifyPanel.SetActive(true);
                    notifyPanel.GetComponentInChildren<TextMeshProUGUI>().text = (EYE_MODE_REQUIRE - travelDistance) + " more to unlock new mode";
                }
            }
            else if ((mode == 3))
            {
                if (topDistance < INVISIBLE_MODE_REQUIRE && travelDistance < INVISIBLE_MODE_REQUIRE && travelDistance > 400)
                {
                    notifyPanel.SetActive(true);
                    notifyPanel.GetComponentInChildren<TextMeshProUGUI>().text = (INVISIBLE_MODE_REQUIRE - travelDistance) + " more to unlock new mode";
                }
            }
            else if ((mode == 4))
            {
                if (topDistance < TITE_MODE_REQUIRE && travelDistance < TITE_MODE_REQUIRE && travelDistance > 400)
                {
                    notifyPanel.SetActive(true);
                    notifyPanel.GetComponentInChildren<TextMeshProUGUI>().text = (TITE_MODE_REQUIRE - travelDistance) + " more to unlock new mode";
                }
            }
        
        gameModes.transform.GetChild(mode).gameObject.SetActive(true);
        isResurected = false;
        // The UI is moved 10000 units off screen rather than disabled; Ads_Continue moves it back
        // by the same amount.
        ui.transform.localPosition += new Vector3(10000, 0, 0);
        resultScene.SetActiveSafe(true);
        // Track 11 plays when the run came within 50 m of the best or beat it. Example: with a
        // best of 1000, 960 m gets 11 and 900 m gets 13. Because UpdateMeter has already raised
        // topDistance on a new best, that case always passes.
        if (travelDistance > topDistance - 50)
            backGroundMusic.Play(11);
        else
            backGroundMusic.Play(13);
        // With no continue offer shown, the restart button is centred horizontally.
        if (!continuePanel.activeInHierarchy)
        {
            restartBtn.transform.localPosition = new Vector3(0, restartBtn.transform.localPosition.y, 0);
        }
        // The best distance is written to PlayerPrefs only here, at the end of a run.
        int top = PlayerPrefs.GetInt("Top" + mode);
        if (travelDistance> top)
        {
            PlayerPrefs.SetInt("Top" + mode, travelDistance);
            top = travelDistance;
        }
        // The base coins are saved now; AddCoin later adds the multiplied amount on top.
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin", 0) + totalCoin);
        earnedCoin_Text.text = totalCoin.ToString();
        // Places the coin icon after the number, 28 units per extra digit. Example: "125" gives x
        // = 63 + 56 = 119.
        coinIcon.transform.localPosition = new Vector3(63 + 28 * ((earnedCoin_Text.text.Length) - 1), -971, 0);
        Result_DistanceMeter.text = travelDistance + "m";
        Result_TopDistance.text = top + "m";
        Result_DistanceMeter2.text = travelDistance + "m";
        Result_TopDistance2.text = "TOP " + top + "m";
        //update quest
        bool questFinished = false;
        // Quest 0 counts runs that reach quest.km. The replace searches only 5 characters starting
        // at index 14 of the description, so matching digits elsewhere are left unchanged.
        // Example: time 3 turns "3" into "2" inside that window.
        Quest.Q quest = Quest.Instance.CheckQuest(0);
        if (!isFinishedMission[0] && quest != null && travelDistance >= quest.km)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(quest.discription);
            var oldCount = quest.time.ToString();
            var newCount = (quest.time - 1).ToString();
            sb.Replace(oldCount, newCount, 14, 5);
            quest.time--;
            quest.discription = sb.ToString();
            if (quest.time == 0)
            {
                Quest.Instance.SetFinished(0);
                questFinished = true;
            }
            else
                canSave = true;
            isFinishedMission[0] = true;
        }
        // Quest 1 consumes the fire-truck crash flag by resetting it, so one crash is counted
        // once. This replace has no range, so every occurrence of the old count text in the
        // description changes.
        if ((quest = Quest.Instance.CheckQuest(1)) != null)
        {
            if (Log.Instance.crashFireTruck == 1)
            {
                Log.Instance.crashFireTruck = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append(quest.discription);
                var oldCount = quest.time.ToString();
                var newCount = (quest.time - 1).ToString();
                sb.Replace(oldCount, newCount);
                quest.time--;
                quest.discription = sb.ToString();
                if (quest.time <= 0)
                {
                    Quest.Instance.SetFinished(1);
                    questFinished = true;
                }
                else
                    canSave = true;
            }
        }
         // Quest 2 counts runs of at least 1111 m in mode 1.
         quest = Quest.Instance.CheckQuest(2);
        if (!isFinishedMission[2] && quest != null)
        {
            if (mode == 1 && travelDistance>=1111)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(quest.discription);
                var oldCount = quest.time.ToString();
                var newCount = (quest.time - 1).ToString();
                sb.Replace(oldCount, newCount);
                quest.time--;
                quest.discription = sb.ToString();
                if (quest.time == 0)
                {
                    Quest.Instance.SetFinished(2);
                    questFinished = true;
                }
                else
                    canSave = true;
                isFinishedMission[2] = true;
            }
        }
        // Quest 3 finishes only when the run's coin total equals quest.coin exactly.
        if ((quest = Quest.Instance.CheckQuest(3)) != null)
        {
            if (totalCoin == quest.coin)
            {
                Quest.Instance.SetFinished(3);
                questFinished = true;
            }
        }
        // Quest 4 consumes the resurrection flag in Log the same way quest 1 consumes its crash
        // flag, counting down quest.resurectTime.
        if ((quest = Quest.Instance.CheckQuest(4)) != null)
        {
            if (Log.Instance.resurectTime== 1)
            {
                Log.Instance.resurectTime = 0;
                StringBuilder sb = new StringBuilder();
                sb.Append(quest.discription);
                var oldCount = quest.resurectTime.ToString();
                var newCount = (quest.resurectTime - 1).ToString();
                sb.Replace(oldCount, newCount);
                quest.resurectTime--;
                quest.discription = sb.ToString();
                if (quest.resurectTime <= 0)
                {
                    Quest.Instance.SetFinished(4);
                    questFinished = true;
                }
                else
                    canSave = true;
            }
        }
        // Quest 5 counts runs of at least 1111 m in mode 2.
        if ((quest = Quest.Instance.CheckQuest(5)) != null)
        {
            if (!isFinishedMission[5] && mode == 2 && travelDistance >= 1111)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(quest.discription);
                var oldCount = quest.time.ToString();
                var newCount = (quest.time - 1).ToString();
                sb.Replace(oldCount, newCount);
                quest.time--;
                quest.discription = sb.ToString();
                if (quest.time <= 0)
                {
                    Quest.Instance.SetFinished(5);
                    questFinished = true;
                }
                else
                    canSave = true;
                isFinishedMission[5] = true;
            }
        }
        // Quest 6 counts runs of at least 1111 m in mode 0.
        if ((quest = Quest.Instance.CheckQuest(6)) != null)
        {
            if (!isFinishedMission[6] && mode == 0 && travelDistance >= 1111)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(quest.discription);
                var oldCount = quest.time.ToString();
                var newCount = (quest.time - 1).ToString();
                sb.Replace(oldCount, newCount);
                quest.time--;
                quest.discription = sb.ToString();
                if (quest.time <= 0)
                {
                    Quest.Instance.SetFinished(6);
                    questFinished = true;
                }
                else
                    canSave = true;
                isFinishedMission[6] = true;
            }
        }
        // Quests 7–12 map to modes 0–5: quest i finishes when mode == i - 7 and the run reaches
        // quest.km. Example: quest 9 needs mode 2.
        for (int i = 7; i<= 12; i++) {
            if ((quest = Quest.Instance.CheckQuest(i)) != null)
            {
                if (!isFinishedMission[i] && mode == i - 7 && travelDistance >= quest.km)
                {
                    Quest.Instance.SetFinished(i);
                    questFinished = true;
                    isFinishedMission[i] = true;
                }
            }
        }
        // Quest 13 counts down total metres across runs and has no isFinishedMission guard. The
        // first result in a scene subtracts the whole run and records it in totalMeter; a later
        // one subtracts only the new metres. Example: km 3000 and a result at 800 m leave 2200; a
        // continue ending at 1500 m leaves 2200 - 700 = 1500.
        if ((quest = Quest.Instance.CheckQuest(13)) != null)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(quest.discription);
            int remaining;
            if (totalMeter == 0) {
                remaining = quest.km - travelDistance;
                totalMeter = travelDistance;
            }
            else
                remaining = quest.km - (travelDistance - totalMeter);
            // Clamped so the description never shows a negative distance and the quest finishes at
            // exactly 0.
            if (remaining < 0)
                remaining = 0;
            var oldCount = quest.km.ToString();
            var newCount = remaining.ToString();
            sb.Replace(oldCount, newCount);
            quest.km = remaining;
            quest.discription = sb.ToString();
            if (quest.km == 0)
            {
                Quest.Instance.SetFinished(13);
                questFinished = true;
            }
                else
                    canSave = true;
        }
        // Quest 14 consumes all boxes collected this run at once. The text is clamped to "0", but
        // quest.time itself may go negative; the <= 0 check still finishes it. Example: time 3
        // with 5 boxes shows 0, leaves time at -2, and finishes. The replace searches only the
        // first 10 characters.
        if (!isFinishedMission[14] && (quest = Quest.Instance.CheckQuest(14)) != null && Log.Instance.boxCount >=1) {
            StringBuilder sb = new StringBuilder();
            sb.Append(quest.discription);
            string oldCount = String.Empty;
            string newCount = String.Empty;
            if (quest.time - Log.Instance.boxCount < 0)
            {
                oldCount = quest.time.ToString();
                newCount = "0";
            }
            else
            {
                oldCount = quest.time.ToString();
                newCount = (quest.time - Log.Instance.boxCount).ToString();
            }
            sb.Replace(oldCount, newCount, 0, 10);
            quest.time -= Log.Instance.boxCount;
            quest.discription = sb.ToString();
            Log.Instance.boxCount = 0;
            if (quest.time <= 0)
            {
                Quest.Instance.SetFinished(14);
                questFinished = true;
            }
            else
                canSave = true;
            isFinishedMission[14] = true;
        }
        // The quest view opens once, even if several quests finished in this result.
        if (questFinished)
            Quest.Instance.Open();
    }
    /// <summary>
    /// Hiding the panel first keeps the multiplier from being claimed twice.
    /// </summary>
    public void DoubleCoin()
    {
        doubleCoinPanel.SetActive(false);
        StartCoroutine(AddCoin());
    }
    /// <summary>
    /// Saves the multiplied coins at once and then animates the counter. Example: 50 coins with
    /// choice 1 adds 150, so the display counts from 50 up to 200, matching the 50 + 150 stored.
    /// </summary>
    public IEnumerator AddCoin()
    {
        int amount = totalCoin * (multiply_Coin_Choice + 2);
        coin = PlayerPrefs.GetInt("Coin", 0);
        coinPS.Play();
        float time = 0;
        PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin", 0) + amount);
        PlayerPrefs.Save();
        // This loop is for display only; the total was saved before it started. It counts up 1
        // coin per 0.01 s wait.
        while (amount > 0)
        {
            totalCoin++;
            earnedCoin_Text.text = totalCoin + "";
            // The offsets differ from ShowResult's (85 and 30 against 63 and 28), so the icon
            // shifts once counting begins.
            coinIcon.transform.localPosition = new Vector3(85 + 30 * ((earnedCoin_Text.text.Length) - 1), -971, 0);
            amount--;
            // Limits the coin sound to about once per 0.04 s of frame time, however fast the
            // counter steps.
            if (time > 0)
                time -= Time.deltaTime;
            else
            {
                OtherSFXPlayer.PlaySFX(6);
                time = 0.04f;
            }
            yield return new WaitForSeconds(0.01f);

        }
        earnedCoin_Text.text = totalCoin.ToString();
        yield return null;
    }
    /// <summary>
    /// Resumes the same run: it restarts the mode's music, clears the unlock hint and revives the
    /// player.
    /// </summary>
    void Continue()
    {
        backGroundMusic.Play(PlayerPrefs.GetInt("Mode", 0));
        notifyPanel.SetActive(false);
        pc.Resurection();
        continuePanel.SetActive(false);
    }
    /// <summary>
    /// Allowed once per scene and not after a restart. Quest progress is saved before resuming,
    /// because instance state such as isFinishedMission continues into the resumed run.
    /// </summary>
    public void Ads_Continue()
    {
        if (isResurected || isRestarted)
            return;
        if (canSave)
            Quest.Instance.Save();
        OtherSFXPlayer.ClickSFX();
        Continue();
        // Reverses the 10000-unit shift made by ShowResult.
        ui.transform.localPosition -= new Vector3(10000, 0, 0);
        resultScene.SetActive(false);
        isResurected = true;

    }
    /// <summary>
    /// Reloads the scene after 0.3 s, so the fade and volume drop can run first. It also bumps the
    /// saved play count and may show an interstitial. The guard stops a double tap, or a tap after
    /// a continue, from reloading twice.
    /// </summary>
    public void Restart()
    {
        if (isRestarted || isResurected)
            return;
            System.GC.Collect();
            isRestarted = true;
            OtherSFXPlayer.ClickSFX();
            ui.SetActive(false);
        StartCoroutine(backGroundMusic.LowerVol());
        // Mode 2 passes true to the fade; every other mode passes false.
        if (mode == 2)
            FadeScene.Instance.FadeIn(true);
        else
            FadeScene.Instance.FadeIn(false);
        PlayerPrefs.SetString("State", "IsPlaying");
        Invoke("ReloadGame", 0.3f);

        PlayerPrefs.SetInt("PlayTime", PlayerPrefs.GetInt("PlayTime", 0) + 1);
        PlayerPrefs.Save();
        PLAY_COUNT++;
        // Starts at 10 minutes so that the time check passes when no ad time is stored, and in
        // every mode except 0. Only mode 0 measures the real gap since the last ad.
        double span = 10.0;
        now = DateTime.Now;
        if (PlayerPrefs.HasKey("LastTimePlayInterstitialAd") && mode == 0)
        {
            // Parses the string written by now.ToString(); both use the current culture.
            lastTime = DateTime.Parse(PlayerPrefs.GetString("LastTimePlayInterstitialAd"));
            span = now.Subtract(lastTime).TotalMinutes;
        }

        // An ad needs RATE restarts and at least 2 minutes since the last ad. Example: with RATE
        // 6, the sixth restart shows one.
        if (PLAY_COUNT >= RATE && span >= 2.0)
        {
            PlayerPrefs.SetString("LastTimePlayInterstitialAd", now.ToString());
            PLAY_COUNT = 0;
            int playerType = Log.Instance.playerType;
            // The next threshold depends on playerType. Types 1 and 2 get 6–8 (the upper bound is
            // exclusive), types 3 and 5 get 5, and every other type gets 4.
            RATE = 4;
            if (playerType == 2 || playerType == 1)
                RATE = UnityEngine.Random.RandomRange(6, 9);
            else if (playerType == 3 || playerType == 5)
                RATE = 5;
            AdsManager.Instance.ShowInterstitial();
        }
    }

    /// <summary>
    /// Goes through Restart, then overwrites "State" with "Quit". Because the reload waits 0.3 s,
    /// the new scene reads "Quit" instead of "IsPlaying".
    /// </summary>
    public void ToHome()
    {
        Restart();
        PlayerPrefs.SetString("State", "Quit");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows the quest panel for up to 3 s, or until BulletTime.Instance.first is set. It then
    /// slides the panel right by 40 units per frame until x reaches 1400, and resets it to the
    /// centre so the next showing starts in place.
    /// </summary>
    IEnumerator ShowQuests()
    {
        questPanel.SetActive(true);
        float time = 3;
        while (time > 0)
        {
            if (BulletTime.Instance.first)
                break;
            time -= Time.deltaTime;
            yield return null;
        }
        while (questPanel.transform.localPosition.x < 1400)
        {
            questPanel.transform.localPosition += new Vector3(40, 0, 0);
            yield return null;
        }
        questPanel.transform.localPosition = Vector3.zero;
        questPanel.SetActive(false);
    }

    /// <summary>
    /// The type (0–3) selects the column of the nitro table. Speed ramps by 1 every 0.05 s to the
    /// target and holds for 3.5 s, then steps back by 1 per frame to currentSpeed. Example: from 60
    /// with +10, the ramp takes 10 steps, about 0.5 s. Type 3 slows the car and plays no dash
    /// effects.
    /// </summary>
    public IEnumerator NitroBoost(int type)
    {
        if (pc.isDead || isResurected)
        {
        }
        else
        {
            speedingUp = true;
            currentSpeed = (int)pc.moveSpeed;
            // Phase example: 2500 / 1111 = 2 with integer division. From 3333 m on, it stays at 3.
            var phase = travelDistance / 1111; //1111
            if (phase > 3)
                phase = 3;
            int[,] nit = (int[,])nitro[mode];
            int speed = nit[phase, type]; //gia tri thay doi toc do
            int to = currentSpeed + speed;
            float timer = 3.5f;
            if (type != 3)
            {
                pc.L_Dash.Play();
                pc.R_Dash.Play();
                this.gameObject.GetComponent<SoundManagement>().Player_PlaySFX(9, false);
                if (mode == 4)
                    StartCoroutine(pc.VisibleMode());
            }
            yield return new WaitForSeconds(0.1f);
            if (currentSpeed < to)
            {
                while (pc.moveSpeed < to)
                {
                    pc.moveSpeed++;
                    StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                    yield return new WaitForSeconds(0.05f);
                }
            }
            else
            {
                while (pc.moveSpeed > to)
                {
                    pc.moveSpeed--;
                    StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                    yield return new WaitForSeconds(0.05f);
                }
            }
            // During the hold, a resurrection or a Slow cancels the boost and snaps speed straight
            // back to the stored base.
            bool stopped = false;
            bool wentInvisible = false;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                // In mode 4, the car turns invisible with 1.5 s of the hold left.
                if (timer <= 1.5f && !wentInvisible && mode == 4)
                {
                    StartCoroutine(pc.InvisibleMode());
                    wentInvisible = true;
                }
                if (isResurected || isGoingSlow)
                {//tat ca cac lan goi ham  NitroBoost se bi dung
                    CameraFollow.Instance.StopAll();
                    stopped = true;
                    pc.moveSpeed = currentSpeed;
                    break;
                }
                yield return null;
            }
            if (!stopped)
            {
                if (currentSpeed <= to)
                {
                    while (pc.moveSpeed > currentSpeed)
                    {
                        pc.moveSpeed--;
                        StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                        yield return null;
                    }
                    pc.moveSpeed = currentSpeed;
                }
                else
                {
                    while (pc.moveSpeed < currentSpeed)
                    {
                        pc.moveSpeed++;
                        StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                        yield return null;
                    }
                    pc.moveSpeed = currentSpeed;
                }
            }
            pc.L_Dash.Stop();
            pc.R_Dash.Stop();
            speedingUp = false;
        }

    }
    /// <summary>
    /// Drops speed to 45 at 1 per 0.05 s, holds for 2.5 s, then climbs back by 1 per frame. It does
    /// nothing below 45, after death or after a continue. Setting isGoingSlow cancels any
    /// NitroBoost that is holding.
    /// </summary>
    IEnumerator Slow()
    {
        if (pc.isDead || isResurected || pc.moveSpeed < 45)
        {

        }
        else
        {
            isGoingSlow = true;
            // This local currentSpeed hides the field of the same name, so UpdateMeter's
            // increments during a boost do not affect it.
            int currentSpeed = (int)pc.moveSpeed;
            int to = 45;
            float timer = 2.5f;
            while (pc.moveSpeed > to)
            {
                pc.moveSpeed--;
                StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                yield return new WaitForSeconds(0.05f);
            }
            bool stopped = false;
            while (timer > 0)
            {
                timer -= Time.deltaTime;
                if (isResurected)
                {
                    stopped = true;
                    pc.moveSpeed = currentSpeed;
                    break;
                }
                yield return null;
            }
            if (!stopped)
            {
                while (pc.moveSpeed < currentSpeed)
                {
                    pc.moveSpeed++;
                    StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                    yield return null;
                }
                pc.moveSpeed = currentSpeed;
            }
            isGoingSlow = false;
        }
    }
    /// <summary>
    /// Plays track 14 for 15 s of scaled time, then returns to the current mode's music.
    /// </summary>
    IEnumerator NewBestFX()
    {
        backGroundMusic.Play(14);
        yield return new WaitForSeconds(15f);

        backGroundMusic.Play(PlayerPrefs.GetInt("Mode", 0));
    }

    /// <summary>
    /// Stores the lane-change and invisibility rates that the rest of the game reads, and passes
    /// the distance value to the block generator.
    /// </summary>
    void SetDifficulty(int changeLaneRate, int changeLaneRate2, int invisibleRate, int distance)
    {
        this.changeLaneRate2 = changeLaneRate2;
        this.changeLaneRate = changeLaneRate;
        this.invisibleRate = invisibleRate;
        bg.distance_delta = distance;
    }

    void UpdateMeter()
    {
        //update meter, a metre at a time, so no step skips a milestone
        while (last < (int)player.localPosition.x && !pc.isDead)
        {
            travelDistance = ++last;
            // The meter text is updated only on even metres, halving the work of building text.
            if (travelDistance % 2 == 0)
            {
                sb.Remove(0, sb.Length);
                sb.Append(travelDistance + "m");
                distanceMeter.text = sb.ToString();
            }
            //speed up road segment;
            int rate = 150;
            //EITS count
            if (travelDistance % 500 == 0 && Log.Instance.eitsCount < 3 && mode == 3)
            {
                Log.Instance.eitsCount++;
                PlayerPrefs.SetInt("EITSCount", Log.Instance.eitsCount);
                PlayerPrefs.Save();
            }
            // These two checks chain: the interval is 150 m below 2222, 250 m from 2222, and 500 m
            // from 3333. Example: 2250 % 250 == 0 gives a step there.
            if (travelDistance >= 2222 && rate == 150)
                rate = 250;
            if (travelDistance >= 3333 && rate == 250)
                rate = 500;
            // Outside a boost, the car gains 1 speed at each interval. During a boost, the step
            // goes into currentSpeed instead, so the speed after the boost ends includes it.
            if (!speedingUp && travelDistance % rate == 0)
            {
                    StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                if (mode == 4 && travelDistance % rate == 0)
                    StartCoroutine(pc.InvisibleMode());
                pc.moveSpeed++;
            }
            else if (speedingUp && travelDistance % rate == 0)
            {
                {
                    StartCoroutine(speedClock.UpdateSpeed((int)pc.moveSpeed));
                }
                currentSpeed++;
            }
            //speed up the game,switch to another road segment;
            if (travelDistance % 1111 == 0 && travelDistance <= 3333)
            {
                if (travelDistance == 1111)
                {
                    if (mode == 0)
                    {
                        SetDifficulty(15, 0, 0, 40);
                    }
                    else if (mode == 1)
                    {
                        SetDifficulty(70, 10, 0, 39);
                        boxRate = 2;
                    }
                    else if (mode == 2)
                    {
                        SetDifficulty(20, 10, 0, 39);
                        boxRate = 2;
                    }
                    else if (mode == 3)
                    {
                        boxRate = 2;
                        SetDifficulty(20, 10, 0, 35);
                    }
                    else if (mode == 4)
                    {
                        boxRate = 2;
                        SetDifficulty(30, 10, 50, 38);
                    }
                    else if (mode == 5)
                    {
                        boxRate = 2;
                        SetDifficulty(30, 10, 0, 38);
                    }
                }
                else if (travelDistance == 2222)
                {
                    if (mode == 0)
                    {
                        boxRate = 2;
                        SetDifficulty(20, 0, 0, 40);
                    }
                    else if (mode == 1)
                    {
                        SetDifficulty(60, 25, 0, 39);
                        boxRate = 0;
                    }
                    else if (mode == 2)
                    {
                        SetDifficulty(30, 20, 0, 39);
                        boxRate = 0;
                    }
                    else if (mode == 3)
                    {
                        SetDifficulty(30, 20, 0, 39);
                        boxRate = 0;
                    }
                    else if (mode == 4)
                    {
                        SetDifficulty(30, 20, 80, 38);
                        boxRate = 0;
                    }
                    else if (mode == 5)
                    {
                        SetDifficulty(40, 20, 0, 38);
                        boxRate = 0;
                    }
                }
                else if (travelDistance == 3333)
                {
                    if (mode == 0)
                    {
                        SetDifficulty(25, 0, 0, 40);
                        boxRate = 0;
                    }
                    else if (mode == 1)
                        SetDifficulty(60, 30, 0, 39);
                    else if (mode == 2)
                        SetDifficulty(40, 40, 0, 39);
                    else if (mode == 3)
                        SetDifficulty(40, 40, 0, 38);
                    else if (mode == 4)
                    {
                        SetDifficulty(40, 40, 80, 38);
                    }
                    else if (mode == 5)
                    {
                        SetDifficulty(40, 40, 0, 38);
                    }
                }
            }
            // new best
            if (travelDistance > topDistance)
            {
                if (!beatTheBest)
                {
                    top.text = "NEW BEST";
                    top.color = new Color32(255, 66, 66, 255);
                    beatTheBest = true;
                    if (travelDistance > 100)
                    {
                        StartCoroutine(NewBestFX());
                        CoinGenerator.Instance.Generate((int)player. position.x);
                    }
                }
                topDistance = travelDistance;
            }
            // This else-if chain checks only the current mode's own flag. The cached ints stop the
            // flag from being written to PlayerPrefs again on every metre past the requirement.
            if (mode == 0 && travelDistance >= FURY_MODE_REQUIRE && furyModeUnlocked == 0)
            {
                PlayerPrefs.SetInt("FURY_MODE", 1);
                furyModeUnlocked = 1;
            }
            else if (mode == 1 && travelDistance >= DARK_MODE_REQUIRE && darkModeUnlocked == 0)
            {
                PlayerPrefs.SetInt("DARK_MODE", 1);
                darkModeUnlocked = 1;
            }
            else if (mode == 2 && travelDistance >= EYE_MODE_REQUIRE && eyeModeUnlocked == 0)
            {
                PlayerPrefs.SetInt("EYE_MODE", 1);
                eyeModeUnlocked = 1;
            }
            else if (TOTAL_MODE >=5 && mode == 3 && travelDistance >= INVISIBLE_MODE_REQUIRE && invisibleModeUnlocked == 0)
            {
                PlayerPrefs.SetInt("INVISIBLE_MODE", 1);
                invisibleModeUnlocked = 1;
            }
            else if (TOTAL_MODE >= 6 && mode == 4 && travelDistance >= TITE_MODE_REQUIRE && titeModeUnlocked == 0)
            {
                PlayerPrefs.SetInt("TITE_MODE", 1);
                titeModeUnlocked = 1;
            }

        }

    }
    /// <summary>
    /// Toggles pause through timeScale and lowers the music to 0.06 while paused. A timeScale other
    /// than 0 or 1 does nothing. While paused, coroutines that wait with WaitForSeconds also stop.
    /// </summary>
    public void Pause()
    {
        if (Time.timeScale == 0)
        {
            topPanel.SetActive(true);

            backGroundMusic.audio.volume = lastVol;
            pauseScene.SetActive(false);
            Time.timeScale = 1;

        }
        else if (Time.timeScale == 1)
        {
            topPanel.SetActive(false);
            lastVol = backGroundMusic.audio.volume;
            backGroundMusic.audio.volume = .06f;

            pauseScene.SetActive(true);
            Time.timeScale = 0;
        }
    }
    void Update()
    {
        // Escape pauses only during a live run, not on the result screen or after a restart.
        if (ui.activeInHierarchy && !resultScene.activeInHierarchy && Input.GetKeyDown("escape") && pc.enabled && !isRestarted)
        {
            Pause();
        }
        // The N key saves a screenshot named after the "SS" counter, then increments the counter.
        if (Input.GetKeyDown(KeyCode.N))
        {
            Application.CaptureScreenshot(PlayerPrefs.GetInt("SS", 0) + ".png");
            PlayerPrefs.SetInt("SS", PlayerPrefs.GetInt("SS", 0) + 1);
        }
    }
    /// <summary>
    /// When the application resumes (pause false), it saves a numbered screenshot the same way as
    /// the N key.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            Application.CaptureScreenshot(PlayerPrefs.GetInt("SS", 0) + ".png");
            PlayerPrefs.SetInt("SS", PlayerPrefs.GetInt("SS", 0) + 1);
            Debug.Log("Hehehehe");
        }


    }
    void FixedUpdate()
    {
        // Running at the fixed timestep; because UpdateMeter catches up metre by metre, a step
        // that covers several metres still processes each one.
        UpdateMeter();
    }
}
