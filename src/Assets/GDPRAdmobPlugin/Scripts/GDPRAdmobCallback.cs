/*
 * Acts as the Java listener interface named in the base constructor: the Android side calls these
 * private methods by name with its arguments, and each forwards them to the matching public
 * delegate field, doing nothing when that field is unset.
 */
using UnityEngine;
using System;

//receives the Android side's answers and hands them to the plugin
public class GDPRAdmobCallback : AndroidJavaProxy
{
    public Action<int, bool> onConsentInfoUpdated;
    public Action<string> onFailedToUpdateConsentInfo;
    public Action<string> onPrivacyURLMalformedError;
    public Action onConsentFormLoaded;
    public Action onConsentFormOpened;
    public Action<int, bool> onConsentFormClosed;
    public Action<string> onConsentFormError;
    public Action<string> onGetAdProviders;

    /// <summary>
    /// The string must be the Java interface's full name, since the Java side builds its listener
    /// from it.
    /// </summary>
    public GDPRAdmobCallback() : base("com.gigadrillgames.androidplugin.gdpradmob.GDPRAdmobCallback") { }

    /// <summary>
    /// These methods are reached by their names as strings, so renaming one breaks the call with no
    /// compile error.
    /// </summary>
    void ConsentInfoUpdated(int consentStatus, bool isInEU)
    {
        if (onConsentInfoUpdated != null)
        {
            onConsentInfoUpdated(consentStatus, isInEU);
        }
    }

    void FailedToUpdateConsentInfo(string error)
    {
        if (onFailedToUpdateConsentInfo != null)
        {
            onFailedToUpdateConsentInfo(error);
        }
    }

    void PrivacyURLMalformedError(string privacyUrl)
    {
        if (onPrivacyURLMalformedError != null)
        {
            onPrivacyURLMalformedError(privacyUrl);
        }
    }

    void ConsentFormLoaded()
    {
        if (onConsentFormLoaded != null)
        {
            onConsentFormLoaded();
        }
    }

    void ConsentFormOpened()
    {
        if (onConsentFormOpened != null)
        {
            onConsentFormOpened();
        }
    }

    /// <summary>
    /// The int is the consent status; the bool is true when the user picked the ad-free choice.
    /// </summary>
    void ConsentFormClosed(int consentStatus, bool userPrefersAdFree)
    {
        if (onConsentFormClosed != null)
        {
            onConsentFormClosed(consentStatus, userPrefersAdFree);
        }
    }

    void ConsentFormError(string error)
    {
        if (onConsentFormError != null)
        {
            onConsentFormError(error);
        }
    }

    void GetAdProviders(string adProviders)
    {
        if (onGetAdProviders != null)
        {
            onGetAdProviders(adProviders);
        }
    }
}
