/*
 * Shows ads on request. An interstitial goes to UnityAds.Instance unless the no-ads flag is saved
 * as 1. A rewarded video plays only when its placement is ready, and its result comes back to
 * HandleShowResult, which credits Extension. Instance keeps the first AdsManager whose Start runs,
 * and later ones leave it unchanged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance { get; set; }

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void ShowInterstitial()
    {
        // Extension.OnPurchase sets NoAds once the remove-ads item is bought.
        if (PlayerPrefs.GetInt("NoAds", 0) == 1)
        {
            return;
        }
        UnityAds.Instance.ShowVideoAd();
    }

    public void ShowVideo()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a finished ad grants the reward.
        if (result == ShowResult.Finished)
        {
            Extension.Instance.OnShowRewardedVideoAd();
        }
    }
}
