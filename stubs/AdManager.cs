// Stand-in for the ad service: showAd only logs that an ad was shown.
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;

    private void Awake()
    {
        instance = this;
    }

    public void showAd()
    {
        Debug.Log("Ad shown");
    }
}
