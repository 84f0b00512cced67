// Stand-in for the Google Mobile Ads Unity SDK (GoogleMobileAds.Api), not the ad service: only the members
// AdBanner calls. Loading a banner prints its ad unit ID and whether the request is personalized.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdRequest
    {
        public Dictionary<string, string> Extras = new Dictionary<string, string>();
    }

    public class BannerView
    {
        readonly string adUnitId;

        /// <summary>
        /// Ignores size and position, which the SDK's BannerView uses.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            string npa;
            bool personalized = !request.Extras.TryGetValue("npa", out npa) || npa != "1";
            Console.WriteLine("BannerView.LoadAd: " + adUnitId + (personalized ? " personalized" : " non-personalized"));
        }
    }
}
