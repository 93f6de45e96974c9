// Stands in for UnityDeeplinks: the platform's deeplink arrives as the message onDeeplink (the player's deeplink command) and is raised as DeepLinkLaunched.
using System;
using UnityEngine;

public class UnityDeeplinks : MonoBehaviour
{
    public event Action<string> DeepLinkLaunched;

    public void onDeeplink(string url)
    {
        DeepLinkLaunched?.Invoke(url);
    }
}
