/*
 * Runs the launch scene the example builds and checks, from the text in Output, which way the
 * consent flow goes: whether the form opens, which banner is requested, whether the home scene
 * loads and what is saved. Each test types the user's form picks into standard input before the
 * frames run, and some preset GDPRAdmobDemo's static fields or the device state to reach a branch.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Device = com.gigadrillgames.androidplugin.gdpradmob.GDPRAdmobPlugin;

public class ConsentAtLaunchTests : SceneTest
{
    /// <summary>
    /// Exact lines printed for AdBanner's default ad unit ID, so a changed adUnitId or print format
    /// fails every banner assert.
    /// </summary>
    private const string PersonalizedBanner = "BannerView.LoadAd: ca-app-pub-3940256099942544/6300978111 personalized";
    private const string NonPersonalizedBanner = "BannerView.LoadAd: ca-app-pub-3940256099942544/6300978111 non-personalized";
    private const string Home = "SceneManager.LoadScene: home";

    // the launch scene as the example builds it; picks are what the user types on the consent form
    private GDPRAdmobDemo Launch(string publisherID, string privacyUrl, bool showAdFreeOption, string picks)
    {
        // Set before the scene is built, because the form reads standard input during the frames;
        // with an empty string the first read returns null, which the form treats as closed with
        // no pick.
        Console.SetIn(new StringReader(picks));
        GDPRAdmobDemo demo = Program.LaunchScene(publisherID, privacyUrl, showAdFreeOption);
        Engine.RunFrames(3);
        return demo;
    }

    [Fact]
    public void FirstLaunchShowsFormStoresPickRequestsBannerAndLoadsHome()
    {
        // Pick 1 becomes device status 0 and is expected to be saved as AdsPreferance 1, which
        // makes AdBanner send no npa extra, so the banner is personalized.
        Launch("pub-123", "https://example.com/privacy", false, "1\n");

        Assert.Contains("OnConsentFormOpened", Output);
        Assert.Contains(PersonalizedBanner, Output);
        Assert.Contains(Home, Output);
        // Compares the whole file text, so key order or any extra key fails it.
        Assert.Equal("{\"AdsPreferance\":1,\"GDPRConsentSet\":1}", File.ReadAllText(PlayerPrefs.path));
    }

    [Fact]
    public void LaterLaunchRequestsBannerAndLoadsHomeWithoutForm()
    {
        // Both set beforehand stand for a consent already stored, so no consent check is expected.
        GDPRAdmobDemo.GDPRConsentSet = 1;
        GDPRAdmobDemo.AdsPreferance = 1;

        Launch("pub-123", "https://example.com/privacy", false, "");

        Assert.DoesNotContain("checkConsent", Output);
        Assert.Contains(PersonalizedBanner, Output);
        Assert.Contains(Home, Output);
    }

    [Theory]
    [InlineData("2\n", false, NonPersonalizedBanner)]
    [InlineData("", false, NonPersonalizedBanner)] // form closed with no choice
    [InlineData("3\n", true, null)] // ad-free: no banner, no scene change
    public void ConsentFormPickDecidesBanner(string picks, bool showAdFreeOption, string banner)
    {
        // Traced: "2\n" gives status 1, "" gives status 2, "3\n" with the ad-free option gives
        // status 2 plus the ad-free flag; every case is expected to save AdsPreferance 0 with
        // consent marked set.
        Launch("pub-123", "https://example.com/privacy", showAdFreeOption, picks);

        Assert.Equal(1, GDPRAdmobDemo.GDPRConsentSet);
        Assert.Equal(0, GDPRAdmobDemo.AdsPreferance);
        // The banner and the home scene are expected together; the ad-free pick must give neither,
        // only the "Prepare Ads Free" log.
        Assert.Equal(banner != null, Output.Contains(Home));
        if (banner != null)
        {
            Assert.Contains(banner, Output);
        }
        else
        {
            Assert.DoesNotContain("BannerView", Output);
            Assert.Contains("Prepare Ads Free", Output);
        }
    }

    [Theory]
    [InlineData(2, false, true)] // unknown outside the EU: ads and home, no form
    [InlineData(0, true, false)] // already personalized: nothing more
    public void ConsentInfoUpdatedBranches(int consentStatus, bool isInEU, bool adsAndHome)
    {
        // An empty publisher ID is expected to stop the launch before checkConsent, so the test
        // then sets the device state and the ID and runs the check by hand.
        GDPRAdmobDemo demo = Launch("", "https://example.com/privacy", false, "");
        Assert.Contains("please input publisherID", Output);
        Assert.DoesNotContain("checkConsent", Output);

        GDPRAdmobPlugin.GetInstance().SetToEU(isInEU);
        GDPRAdmobPlugin.GetInstance().SetConsentStatus(consentStatus);
        demo.publisherID = "pub-123";
        demo.CheckConsentStatus();
        Engine.RunFrames(1);

        Assert.DoesNotContain("createConsentForm", Output);
        Assert.Equal(adsAndHome, Output.Contains(NonPersonalizedBanner));
        Assert.Equal(adsAndHome, Output.Contains(Home));
    }

    [Theory]
    [InlineData("", "please input privacyPolicyURL", false)]
    [InlineData("example.com/privacy", "OnPrivacyURLMalformedError", true)] // then the form error path
    public void PrivacyUrlProblems(string privacyUrl, string logged, bool adsAndHome)
    {
        // "example.com/privacy" has no scheme, so the absolute URI parse fails, the malformed
        // answer comes back and no form is built; the banner and home are still expected.
        Launch("pub-123", privacyUrl, false, "1\n");

        Assert.Contains(logged, Output);
        Assert.DoesNotContain("OnConsentFormOpened", Output);
        Assert.Equal(adsAndHome, Output.Contains(NonPersonalizedBanner));
        Assert.Equal(adsAndHome, Output.Contains(Home));
    }

    [Fact]
    public void FailedConsentInfoUpdateRequestsBannerAndLoadsHome()
    {
        // An ID without the pub- prefix fails the ^pub-[0-9]+$ check and brings
        // FailedToUpdateConsentInfo.
        Launch("1234567890", "https://example.com/privacy", false, "1\n");

        Assert.Contains("OnFailedToUpdateConsentInfo", Output);
        Assert.DoesNotContain("OnConsentFormOpened", Output);
        Assert.Contains(NonPersonalizedBanner, Output);
        Assert.Contains(Home, Output);
        Assert.Equal(0, GDPRAdmobDemo.GDPRConsentSet); // asked again at the next launch
    }

    [Theory]
    [InlineData(5, 2)]
    [InlineData(-3, 0)]
    public void SetConsentStatusClamps(int consentStatus, int kept)
    {
        // Expects clamping to 0..2: 5 is kept as 2 and -3 as 0, read straight from Device's static
        // field.
        new GameObject().AddComponent<GDPRAdmobDemo>().SetConsentStatus(consentStatus);

        Assert.Equal(kept, Device.consentStatus);
    }
}
