/*
 * Wraps a Java plugin class behind one long-lived Unity singleton. GetInstance creates the hidden
 * object, and its Awake builds the Java proxy on Android. Init then hands the Java side a callback
 * object whose fields point at this class's private forwarders. Requests go out as static Java
 * calls, and answers come back through those forwarders, which raise the public events. On any
 * other platform, each request method only logs a warning.
 */
using UnityEngine;
using System;
using AUP;

public class GDPRAdmobPlugin : MonoBehaviour
{
    /// <summary>
    /// Shared by every caller and created once by GetInstance.
    /// </summary>
    private static GDPRAdmobPlugin instance = null;
    private static GameObject container = null;
    private static AUPHolder aupHolder;

    private const string TAG = "[GDPRAdmobPlugin]: ";

    /// <summary>
    /// Each public event only adds to or removes from the matching private delegate below, which
    /// the forwarders invoke.
    /// </summary>
    public event Action<int, bool> OnConsentInfoUpdated { add { ConsentInfoUpdated += value; } remove { ConsentInfoUpdated -= value; } }
    public event Action<string> OnFailedToUpdateConsentInfo { add { FailedToUpdateConsentInfo += value; } remove { FailedToUpdateConsentInfo -= value; } }
    public event Action<string> OnPrivacyURLMalformedError { add { PrivacyURLMalformedError += value; } remove { PrivacyURLMalformedError -= value; } }
    public event Action OnConsentFormLoaded { add { ConsentFormLoaded += value; } remove { ConsentFormLoaded -= value; } }
    public event Action OnConsentFormOpened { add { ConsentFormOpened += value; } remove { ConsentFormOpened -= value; } }
    public event Action<int, bool> OnConsentFormClosed { add { ConsentFormClosed += value; } remove { ConsentFormClosed -= value; } }
    public event Action<string> OnConsentFormError { add { ConsentFormError += value; } remove { ConsentFormError -= value; } }
    public event Action<string> OnPopulateGetAdProviders { add { PopulateGetAdProviders += value; } remove { PopulateGetAdProviders -= value; } }

    /// <summary>
    /// Each delegate is null while nothing is subscribed; the forwarders check for that before
    /// invoking.
    /// </summary>
    private Action<int, bool> ConsentInfoUpdated;
    private Action<string> FailedToUpdateConsentInfo;
    private Action<string> PrivacyURLMalformedError;
    private Action ConsentFormLoaded;
    private Action ConsentFormOpened;
    private Action<int, bool> ConsentFormClosed;
    private Action<string> ConsentFormError;
    private Action<string> PopulateGetAdProviders;

    /// <summary>
    /// Static, so it is shared across instances. It stays null off Android, where every method that
    /// uses it is skipped by the platform check.
    /// </summary>
    private static AndroidJavaObject jo;
    /// <summary>
    /// Per instance; it keeps Init from registering the callback object more than once.
    /// </summary>
    private bool hasInit;

    public bool isDebug = true;

    //instantiate plugin
    public static GDPRAdmobPlugin GetInstance()
    {
        // Lazy creation: only the first call builds the object, and later calls return the same
        // one.
        if (instance == null)
        {
            container = new GameObject();
            container.name = "GDPRAdmobPlugin";
            // AddComponent runs Awake at once on the new active object, so on Android jo already
            // exists before GetInstance returns.
            instance = container.AddComponent(typeof(GDPRAdmobPlugin)) as GDPRAdmobPlugin;
            DontDestroyOnLoad(instance.gameObject);
            aupHolder = AUPHolder.GetInstance();
            // Parented under the object that AUPHolder.GetInstance returns.
            instance.gameObject.transform.SetParent(aupHolder.gameObject.transform);
        }
        return instance;
    }

    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Created on every Awake, so a second instance of this component would replace the
            // shared proxy.
            jo = new AndroidJavaObject("com.gigadrillgames.androidplugin.gdpradmob.GDPRAdmobPlugin");//get GDPRAdmobPlugin java instance
        }
    }

    //set debug mode
    public void SetDebug(int debug)
    {
        // Like every request method below, this checks the platform first, so editor and desktop
        // runs only log.
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("setDebug", debug);
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //init
    public void Init()
    {
        //callback events listener
        if (Application.platform == RuntimePlatform.Android)
        {
            //only for first time
            if (!hasInit)
            {
                // Set before registering, so a second Init skips registration but still logs
                // "init".
                hasInit = true;

                // Passes the private forwarders, not the events, so subscribers added after Init
                // are still reached: each forwarder reads its delegate only when the callback
                // fires.
                SetGDPRAdmobListener(this.onConsentInfoUpdated,
			                          this.onFailedToUpdateConsentInfo,
			                          this.onPrivacyURLMalformedError,
			                          this.onConsentFormLoaded,
			                          this.onConsentFormOpened,
			                          this.onConsentFormClosed,
			                          this.onConsentFormError,
			                          this.onGetAdProviders);
            }

            Utils.Message(TAG, "init");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //add listener for gdpr admob plugin callback events
    public void SetGDPRAdmobListener(Action<int, bool> onConsentInfoUpdated,
                                    Action<string> onFailedToUpdateConsentInfo,
                                    Action<string> onPrivacyURLMalformedError,
                                    Action onConsentFormLoaded,
                                    Action onConsentFormOpened,
                                    Action<int, bool> onConsentFormClosed,
                                    Action<string> onConsentFormError,
                                    Action<string> onGetAdProviders)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // A fresh callback object is built on each call, and each of its fields is one of the
            // given actions before it is handed to the Java side.
            GDPRAdmobCallback jl = new GDPRAdmobCallback();
            jl.onConsentInfoUpdated = onConsentInfoUpdated;
            jl.onFailedToUpdateConsentInfo = onFailedToUpdateConsentInfo;
            jl.onPrivacyURLMalformedError = onPrivacyURLMalformedError;
            jl.onConsentFormLoaded = onConsentFormLoaded;
            jl.onConsentFormOpened = onConsentFormOpened;
            jl.onConsentFormClosed = onConsentFormClosed;
            jl.onConsentFormError = onConsentFormError;
            jl.onGetAdProviders = onGetAdProviders;

            jo.CallStatic("setGDPRAdmobListener", jl);
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //set consent status
    public void SetConsentStatus(int val)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("setConsentStatus", val);
            Utils.Message(TAG, "setConsentStatus");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //check consent info
    public void CheckConsent(string[] publisherIds)
    {
        // Runs on every platform before the platform check, so a null or empty array throws here,
        // even in the editor.
        Debug.Log("publisherIds " + publisherIds[0]);
        if (Application.platform == RuntimePlatform.Android)
        {
            // Wrapped in a one-element object array because a string array passed straight to the
            // params argument would be spread into separate arguments; this way the Java method
            // gets a single string-array argument.
            jo.CallStatic("checkConsent", new object[1] { publisherIds });
            Utils.Message(TAG, "checkConsent");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //create consentform
    public void CreateConsentForm(string privacyUrlString, bool removeFreeOption)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // removeFreeOption is forwarded unchanged; GDPRAdmobDemo passes the inverse of its
            // ShowAdFreeOption.
            jo.CallStatic("createConsentForm", privacyUrlString, removeFreeOption);
            Utils.Message(TAG, "createConsentForm");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //load consentform
    public void LoadConsentForm()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("loadConsentForm");
            Utils.Message(TAG, "loadConsentForm");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //show consentform
    public void ShowConsentForm()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("showConsentForm");
            Utils.Message(TAG, "showConsentForm");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //get adproviders info
    public void GetAdProviders()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("getAdProviders");
            Utils.Message(TAG, "getAdProviders");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //used under age
    public void SetUnderAge(bool val)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("setUnderAge", val);
            Utils.Message(TAG, "setUnderAge");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //set your device as test device
    public void SetTestDevice(string testDeviceID)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("setTestDevice", testDeviceID);
            Utils.Message(TAG, "setTestDevice");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    //set to is eu
    public void SetToEU(bool val)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.CallStatic("setToEU", val);
            Utils.Message(TAG, "setToEU");
        }
        else
        {
            Utils.Message(TAG, "warning: must run in actual android device");
        }
    }

    // consentStatus := arg[0].(int)
    // isInEU := arg[1].(bool)
    private void onConsentInfoUpdated(int consentStatus, bool isInEU)
    {

        // With no subscriber the result is dropped, not queued, so a handler added later never
        // sees it.
        if (ConsentInfoUpdated != null)
        {
            ConsentInfoUpdated(consentStatus, isInEU);
        }

    }

    // error := arg[0].(string)
    private void onFailedToUpdateConsentInfo(string error)
    {

        // Same rule as above: the error string is only delivered if something is subscribed when
        // it arrives.
        if (FailedToUpdateConsentInfo != null)
        {
            FailedToUpdateConsentInfo(error);
        }

    }

    // privacyUrl := arg[0].(string)
    private void onPrivacyURLMalformedError(string privacyUrl)
    {

        if (PrivacyURLMalformedError != null)
        {
            PrivacyURLMalformedError(privacyUrl);
        }

    }

    //callback is form loaded
    private void onConsentFormLoaded()
    {

        // GDPRAdmobDemo shows the form from this event, so the form is only shown if a handler is
        // attached when loading finishes.
        if (ConsentFormLoaded != null)
        {
            ConsentFormLoaded();
        }

    }

    //callback is form opened
    private void onConsentFormOpened()
    {

        if (ConsentFormOpened != null)
        {
            ConsentFormOpened();
        }

    }

    // consentStatus := arg[0].(int)
    // userPrefersAdFree := arg[1].(bool)
    private void onConsentFormClosed(int consentStatus, bool userPrefersAdFree)
    {

        // Status and the ad-free flag are passed on unchanged; interpreting the codes is left to
        // subscribers.
        if (ConsentFormClosed != null)
        {
            ConsentFormClosed(consentStatus, userPrefersAdFree);
        }

    }

    // error := arg[0].(string)
    private void onConsentFormError(string error)
    {

        if (ConsentFormError != null)
        {
            ConsentFormError(error);
        }

    }

    // adProviders := arg[0].(string)
    private void onGetAdProviders(string adProviders)
    {

        // The demo handler parses the string it receives as a JSON array of AdProvider and reads
        // index 0.
        if (PopulateGetAdProviders != null)
        {
            PopulateGetAdProviders(adProviders);
        }
    }

}
