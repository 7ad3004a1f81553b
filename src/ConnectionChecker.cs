/*
 * Reports whether the device has any network route, judged from Unity's reachability value;
 * Instance keeps the first ConnectionChecker whose Start runs.
 */
using UnityEngine;

public class ConnectionChecker : MonoBehaviour
{
    public static ConnectionChecker Instance { get; set; }

    void Start()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public bool CheckConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
