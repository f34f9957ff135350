/*
 * Keeps a static handle to the most recently awakened instance, initializes and preloads the ad
 * SDK on Start, and ShowAds plays an ad from the first of two scenes that reports one ready, doing
 * nothing if neither does.
 */
using Together;
using UnityEngine;

public class AdsManager : MonoBehaviour
{
    public static AdsManager _inst;
    void Awake()
    {
        _inst = this;
    }
    void Start()
    {
        TGSDK.Initialize("YOUR_TGSDK_APP_ID");
        TGSDK.PreloadAd();
    }

    public void ShowAds()
    {
        if (TGSDK.CouldShowAd("YOUR_TGSDK_SCENE_ID_1"))
        {
            TGSDK.ShowAd("YOUR_TGSDK_SCENE_ID_1");
        }
        else if (TGSDK.CouldShowAd("YOUR_TGSDK_SCENE_ID_2"))
        {
            TGSDK.ShowAd("YOUR_TGSDK_SCENE_ID_2");
        }
    }
}
