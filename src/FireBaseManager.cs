/*
 * Sends fixed analytics events: a watched ad with its type, a bought item with its id, and one
 * parameterless event for each unlocked mode. Instance keeps the first FireBaseManager whose Start
 * runs, though the methods use no instance state.
 */
using Firebase.Analytics;
using UnityEngine;

public class FireBaseManager : MonoBehaviour
{
    public static FireBaseManager Instance { get; set; }

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void LogWatchAd(string type)
    {
        FirebaseAnalytics.LogEvent("watch_ad", "type", type);
    }

    public void LogPurchaseItem(string item)
    {
        FirebaseAnalytics.LogEvent("purchase_item", "item", item);
    }

    public void LogUnlockModeFury()
    {
        // The event name alone says which mode was unlocked, so these events take no parameters.
        FirebaseAnalytics.LogEvent("unlock_mode_fury");
    }

    public void LogUnlockModeDark()
    {
        FirebaseAnalytics.LogEvent("unlock_mode_dark");
    }

    public void LogUnlockModeEyeInTheSky()
    {
        FirebaseAnalytics.LogEvent("unlock_mode_eye_in_the_sky");
    }

    public void LogUnlockModeInvisible()
    {
        FirebaseAnalytics.LogEvent("unlock_mode_invisible");
    }

    public void LogUnlockModeThisIsTheEnd()
    {
        FirebaseAnalytics.LogEvent("unlock_mode_this_is_the_end");
    }
}
