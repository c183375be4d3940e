using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class BannerAds : MonoBehaviour
{
    private BannerView bannerView;

    // Start is called before the first frame update
    public void Start()
    {
        RequestBanner();
    }

    private void RequestBanner()
    {
        #if UNITY_ANDROID
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        #else
        string adUnitId = "unexpected_platform";
        #endif

        // Create a 320x50 banner at the bottom of the screen.
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
    }

    public void Show()
    {
        bannerView.Show();
    }

    public void Hide()
    {
        bannerView.Hide();
    }

    private void OnDestroy()
    {
        bannerView.Destroy();
    }
}
