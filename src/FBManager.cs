/*
 * Starts the Facebook SDK, skipping Init when it is already initialised, and sends a friend
 * invitation. If the invitation's result has no error and was not cancelled, it triggers
 * Extension.OnInvite. Instance keeps the first FBManager whose Start runs.
 */
using Facebook.Unity;
using UnityEngine;

public class FBManager : MonoBehaviour
{
    public static FBManager Instance { get; set; }

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public void Invite()
    {
        FB.AppRequest("Drive two cars at once with me!", title: "Invite your friends", callback: OnAppRequest);
    }

    void OnAppRequest(IAppRequestResult result)
    {
        // A request that went out rewards the player; Extension.OnInvite decides how much.
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled)
        {
            Extension.Instance.OnInvite();
        }
    }
}
