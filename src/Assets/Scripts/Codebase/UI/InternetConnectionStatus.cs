using UnityEngine;

// Whether the device can reach the internet.
public static class InternetConnectionStatus
{
    /// <summary>
    /// True means a network route exists (carrier data or local network), not that a server
    /// answers.
    /// </summary>
    public static bool IsInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
