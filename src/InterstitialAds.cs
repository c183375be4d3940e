using GoogleMobileAds.Api;
using UnityEngine;

public class InterstitialAds : MonoBehaviour
{
    private InterstitialAd interstitial;
    // Start is called before the first frame update
    void Start()
    {
        RequestInterstitial();
    }

    private void RequestInterstitial()
    {
        #if UNITY_ANDROID
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        #else
        string adUnitId = "unexpected_platform";
        #endif

        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    public void ShowInter()
    {
        int count = PlayerPrefs.GetInt("AdsShowed", 0);
        if(count >=3 && this.interstitial.IsLoaded()){
            this.interstitial.Show();
            PlayerPrefs.SetInt("AdsShowed",0);
        }else if(count<3)
        {
            count+=1;
            PlayerPrefs.SetInt("AdsShowed",count);
        }
    }
}
