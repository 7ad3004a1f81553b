/*
 * Wraps Unity Ads rewarded and plain video ads and grants rewards in the game. ShowRewardedAd
 * takes a reward type string. In test mode it grants the reward at once; otherwise it checks the
 * connection, stores the type and shows a rewarded video. HandleShowResult counts the ad and
 * grants the matching reward only on a Finished result, so skipped or failed ads grant nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    [SerializeField]
    public bool testMode;
    [SerializeField]
    public bool test;

    [SerializeField]
    public string gameID = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// Reward type stored while a rewarded ad plays, and read back in HandleShowResult.
    /// </summary>
    private string type;
    public GameController gc;
    public MenuController mc;

    public static UnityAds Instance { get; set; }

    // Initialize the Ads service:
    private void Awake()
    {
        // Runs in Awake, so the service is initialized before this component's Start.
        Advertisement.Initialize(gameID, testMode);
    }
    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ShowRewardedAd(string type)
    {
        // Test mode skips the ad and the connection check: the ad is counted and the reward
        // granted immediately.
        if (test)
        {
            Log.Instance.AdCount();
            // An unrecognized type grants nothing but has still been counted.
            if (type == "Continue")
            {
                gc.Ads_Continue();
            }
            else if (type == "Double")
            {
                gc.DoubleCoin();
            }
            else if (type == "Reward")
            {
                mc.Reward();
            }
            else if (type == "FreeCoin")
            {
                mc.FreeCoin();
            }
            else if (type == "Unlock")
            {
                mc.gameObject.GetComponent<GameModeSelector>().UnlockModeByAds();
            }
            else if (type == "Quest")
            {
                Quest.Instance.Reset();
            }
            type = string.Empty;
            return;
        }

        // With no connection, a message dialog is shown and no ad is requested.
        if (!ConnectionChecker.Instance.CheckConnection())
        {
            MessageDialog.Instance.gameObject.active = true;
            MessageDialog.Instance.ShowMessage("NO INTERNET CONNECTION");
            return;
        }
        // If no rewarded ad is ready, the call silently does nothing.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            // The parameter hides the field, so this.type is needed to store the value the
            // callback reads.
            this.type = type;
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// Plain video ads have no result callback and grant no reward.
    /// </summary>
    public void ShowVideoAd()
    {
        if (!ConnectionChecker.Instance.CheckConnection())
        {
            return;
        }
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }

    IEnumerator WaitForAd()
    {
        // Pauses game time while an ad shows and restores the previous scale afterwards. isShowing
        // is first polled one frame after the pause.
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Log.Instance.AdCount();
                if (type == "Continue")
                {
                    gc.Ads_Continue();
                }
                else if (type == "Double")
                {
                    gc.DoubleCoin();
                }
                else if (type == "Reward")
                {
                    mc.Reward();
                }
                else if (type == "FreeCoin")
                {
                    mc.FreeCoin();
                }
                else if (type == "Unlock")
                {
                    mc.gameObject.GetComponent<GameModeSelector>().UnlockModeByAds();
                }
                else if (type == "Quest")
                {
                    Quest.Instance.Reset();
                }
                // Cleared so that a later Finished result with no new request grants nothing.
                type = string.Empty;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

    }
}
