// Stand-in for the analytics SDK's one called member: Initialize only logs.
using UnityEngine;

namespace GameAnalyticsSDK;

public static class GameAnalytics
{
    public static void Initialize()
    {
        Debug.Log("GameAnalytics initialized");
    }
}
