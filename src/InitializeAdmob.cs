using UnityEngine;
using GoogleMobileAds.Api;

public class InitializeAdmob : MonoBehaviour
{
    // Start is called before the first frame update
    public void Start()
    {
        // Initialize the Google Mobile Ads SDK.
        #if UNITY_ANDROID
        string appId = "YOUR_ADMOB_APP_ID";
        #else
        string appId = "unexpected_platform";
        #endif
        MobileAds.Initialize(appId);
    }
}
