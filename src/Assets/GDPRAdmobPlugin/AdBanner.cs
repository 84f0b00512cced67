using UnityEngine;
using GoogleMobileAds.Api;

public class AdBanner : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last banner created wins.
    /// </summary>
    public static AdBanner current;

    //your banner ad unit ID (this one is AdMob's test banner)
    public string adUnitId = "ca-app-pub-3940256099942544/6300978111";

    private BannerView bannerView;

    private void Awake()
    {
        current = this;
    }

    //request a banner, personalized or not as the user chose
    public void RequestAds()
    {
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest();
        // Only AdsPreferance 1 gives personalized ads; 0, unset or any other value adds npa=1.
        if (GDPRAdmobDemo.AdsPreferance != 1)
        {
            //non-personalized ads
            request.Extras.Add("npa", "1");
        }
        bannerView.LoadAd(request);
    }
}
