/*
 * Runs a first-launch consent flow and then moves to the "home" scene. Start reads a flag saved in
 * PlayerPrefs. When the flag is 0, the publisher ID is checked, and the consent-info callback
 * decides what happens next. For an EU user with no saved choice, the consent form is created,
 * then loaded, then shown, each step started by the callback of the step before it. When the form
 * closes, the choice is saved, ads are requested and the scene changes; on failures the flow goes
 * straight to ads and the next scene. Every plugin callback handler does its work inside a
 * dispatcher action.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class GDPRAdmobDemo : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened component, so a second copy overwrites it.
    /// </summary>
    public static GDPRAdmobDemo instance;


    private const string TAG = "[GDPRAdmob]: ";

    public string publisherID;
    public string privacyUrl;

    public bool ShowAdFreeOption;

    /// <summary>
    /// Two slots, of which CheckConsentStatus only ever fills the first.
    /// </summary>
    private string[] publisherIDS = new string[2];

    private GDPRAdmobPlugin gdprAdmobPlugin;
    private AUP.Dispatcher dispatcher;

	/// <summary>
	/// Reads 0 when the key is missing and becomes 1 once the consent form closes with any handled
	/// status. Start and OnConsentInfoUpdated branch on it, and each write is saved to disk at
	/// once.
	/// </summary>
	public static int GDPRConsentSet
	{
		get {
		return PlayerPrefs.GetInt ("GDPRConsentSet", 0);
		}

		set {
			PlayerPrefs.SetInt ("GDPRConsentSet", value);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Written as 1 after a personalized choice and 0 after a non-personalized or undecided one;
	/// this class never reads it.
	/// </summary>
	public static int AdsPreferance
	{
		get {
			return PlayerPrefs.GetInt ("AdsPreferance", 0);
		}

		set {
			PlayerPrefs.SetInt ("AdsPreferance", value);
			PlayerPrefs.Save ();
		}
	}

    private void Awake()
    {
        // Both instances are fetched in Awake so they exist before Start calls into the plugin.
        dispatcher = AUP.Dispatcher.GetInstance();
        //get GDPRAdmobPlugin instance
        gdprAdmobPlugin = GDPRAdmobPlugin.GetInstance();

		instance = this;
    }

    private void Start()
    {
     	if(ShowAdFreeOption)
		{
			
		}

        //set debug mode
        gdprAdmobPlugin.SetDebug(0);

        //call to init the plugin
        gdprAdmobPlugin.Init();

        //set is test to try out your gdpr consentform
        gdprAdmobPlugin.SetToEU(true);

        //subscribe to callback listener
        AddListener();

		// Example: on first launch the flag reads 0, so consent is checked and the rest of the
		// flow runs from callbacks. After a form has closed on an earlier run it reads 1, and the
		// game goes straight to ads and the home scene. Any other stored value does neither, and
		// the scene stays.
		if (GDPRConsentSet == 0) 
		{
			CheckConsentStatus ();
			// Runs as soon as CheckConsentStatus returns; it does not wait for
			// OnConsentInfoUpdated.
			SetConsentStatus (2);
		} 
		else if (GDPRConsentSet == 1) 
		{
			AdBanner.current.RequestAds ();

			LoadNextLevel ();
		}

    }

    /// <summary>
    /// Unsubscribing here keeps the plugin's events from calling handlers of this destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        //unsubscribe to callback listener
        RemoveListener();
    }

    /// <summary>
    /// Every handler added here must also be removed in RemoveListener, or it stays attached after
    /// destruction.
    /// </summary>
    private void AddListener()
    {
        gdprAdmobPlugin.OnConsentInfoUpdated += OnConsentInfoUpdated;
        gdprAdmobPlugin.OnFailedToUpdateConsentInfo += OnFailedToUpdateConsentInfo;
        gdprAdmobPlugin.OnPrivacyURLMalformedError += OnPrivacyURLMalformedError;
        gdprAdmobPlugin.OnConsentFormLoaded += OnConsentFormLoaded;
        gdprAdmobPlugin.OnConsentFormOpened += OnConsentFormOpened;
        gdprAdmobPlugin.OnConsentFormClosed += OnConsentFormClosed;
        gdprAdmobPlugin.OnConsentFormError += OnConsentFormError;
    }

    private void RemoveListener()
    {
        gdprAdmobPlugin.OnConsentInfoUpdated -= OnConsentInfoUpdated;
        gdprAdmobPlugin.OnFailedToUpdateConsentInfo -= OnFailedToUpdateConsentInfo;
        gdprAdmobPlugin.OnPrivacyURLMalformedError -= OnPrivacyURLMalformedError;
        gdprAdmobPlugin.OnConsentFormLoaded -= OnConsentFormLoaded;
        gdprAdmobPlugin.OnConsentFormOpened -= OnConsentFormOpened;
        gdprAdmobPlugin.OnConsentFormClosed -= OnConsentFormClosed;
        gdprAdmobPlugin.OnConsentFormError -= OnConsentFormError;

    }

    public void LoadNextLevel()
    {
		SceneManager.LoadScene ("home");

    }

    //set your consent status from your rdit event
    public void SetConsentStatus(int consentStatus)
    {
        // Clamps the status to 0..2; for example, 5 becomes 2 and -1 becomes 0.
        if (consentStatus > 2)
        {
            consentStatus = 2;
        }
        if (consentStatus < 0)
        {
            consentStatus = 0;
        }
        Debug.Log(TAG + "SetConsentStatus consentStatus: " + consentStatus);
        if (gdprAdmobPlugin != null)
        {
            gdprAdmobPlugin.SetConsentStatus(consentStatus);
        }
    }

    //call to check user consentstatus info 
    public void CheckConsentStatus()
    {
        // With an empty publisherID nothing is sent, so no consent-info callback arrives and the
        // flow stops here.
        if (!string.IsNullOrEmpty(publisherID))
        {
            Debug.Log(TAG + "ClickCheckConsentStatus publisherID: " + publisherID);
            // The same array is reused on every call, and only slot 0 is overwritten.
            publisherIDS[0] = publisherID;
            if (gdprAdmobPlugin != null)
            {
                gdprAdmobPlugin.CheckConsent(publisherIDS);
            }
        }
        else
        {
            Debug.Log(TAG + "please input publisherID");
        }
    }

    //create your gdpr consentform
    public void CreateConsentForm()
    {
        if (!string.IsNullOrEmpty(privacyUrl))
        {
            Debug.Log(TAG + "CreateConsentForm privacyPolicyURL: " + privacyUrl);
            if (gdprAdmobPlugin != null)
            {
                // The plugin's removeFreeOption parameter gets the inverse, so ShowAdFreeOption
                // set to true passes false.
                gdprAdmobPlugin.CreateConsentForm(privacyUrl, !ShowAdFreeOption);
                // Loading is requested right after creation; showing happens later, from
                // OnConsentFormLoaded.
                LoadConsentForm();
            }
        }
        else
        {
            Debug.Log(TAG + "please input privacyPolicyURL");
        }
    }

    //load your gdpr consentform
    private void LoadConsentForm()
    {
        if (gdprAdmobPlugin != null)
        {
            gdprAdmobPlugin.LoadConsentForm();
        }
    }

    //show your gdpr consentform
    private void ShowConsentForm()
    {
        if (gdprAdmobPlugin != null)
        {
            gdprAdmobPlugin.ShowConsentForm();
        }
    }

    private void OnConsentInfoUpdated(int consentStatus, bool isInEU)
    {
        // Status codes follow the log labels: 0 is personalized, 1 non-personalized and 2 unknown.
        // Only 2 moves the flow on, while 0 and 1 just log and leave the scene in place.
        dispatcher.InvokeAction(() =>
        {
            Debug.Log(TAG + " OnConsentInfoUpdated");
            Debug.Log(" consentStatus: " + consentStatus);
            Debug.Log(" isInEU: " + isInEU);
            if (consentStatus == 0)
            {
                Debug.Log(TAG + "PERSONALIZED");
            }
            else if (consentStatus == 1)
            {
                Debug.Log(TAG + "NON_PERSONALIZED");
            }
            else if (consentStatus == 2)
            {
				Debug.Log(TAG + "UNKNOWN");
				// An EU user with no saved choice gets the form. An EU user with a saved choice,
				// or any non-EU user, goes to ads and the home scene.
				if(isInEU && GDPRConsentSet == 0)
				{
					CreateConsentForm ();
				}
				else if(isInEU && GDPRConsentSet == 1)
				{
					AdBanner.current.RequestAds ();

					LoadNextLevel ();
				}
				else if(!isInEU)
				{
					AdBanner.current.RequestAds ();

					LoadNextLevel ();
				}
            }
        });
    }

    private void OnFailedToUpdateConsentInfo(string error)
    {
        // When consent info can't be fetched, ads are requested and the game moves on.
        // GDPRConsentSet is left unchanged, so the next launch checks again.
        dispatcher.InvokeAction(() =>
        {
            Debug.Log(TAG + " OnFailedToUpdateConsentInfo");
            Debug.Log(" error: " + error);

			AdBanner.current.RequestAds ();

			LoadNextLevel ();
        });
    }

    private void OnPrivacyURLMalformedError(string privacyUrl)
    {
        // This error is only logged; no ads or scene change follow, so the flow stops here.
        dispatcher.InvokeAction(() =>
        {
            Debug.Log(TAG + " OnPrivacyURLMalformedError");
            Debug.Log(" privacyUrl: " + privacyUrl);
        });
    }

    private void OnConsentFormLoaded()
    {
        dispatcher.InvokeAction(() =>
        {
            Debug.Log(TAG + " OnConsentFormLoaded");
            // ShowConsentForm is only called from here, after loading has reported back.
            ShowConsentForm();
        });
    }

    private void OnConsentFormOpened()
    {
        dispatcher.InvokeAction(() =>
        {
            Debug.Log(TAG + " OnConsentFormOpened");
        });
    }

    //consentStatus := arg[0].(int)
    //userPrefersAdFree := arg[1].(bool)
    private void OnConsentFormClosed(int consentStatus, bool userPrefersAdFree)
    {
        dispatcher.InvokeAction(() =>
        {

            Debug.Log(TAG + " OnConsentFormClosed");
            Debug.Log( " consentStatus: " + consentStatus);
            Debug.Log(" userPrefersAdFree: " + userPrefersAdFree);

            // Each handled status marks consent as set, so later launches skip the form. Only
            // AdsPreferance differs: 1 for personalized and 0 otherwise.
            if (consentStatus == 0)
            {
				AdsPreferance = 1;
				GDPRConsentSet = 1;
				//request for personalized ads

				AdBanner.current.RequestAds ();

				LoadNextLevel ();
                Debug.Log(TAG + "user choose PERSONALIZED ADS");
            }
            else if (consentStatus == 1)
            {
				AdsPreferance = 0;
				GDPRConsentSet = 1;
				//request for non-personalized ads

				AdBanner.current.RequestAds ();

				LoadNextLevel ();
                Debug.Log(TAG + "user choose NON_PERSONALIZED ADS");
            }
            else if (consentStatus == 2)
            {
				//this means user did not choose

				AdsPreferance = 0;
				// An undecided close also counts as set, so the form is not offered again on later
				// launches.
				GDPRConsentSet = 1;
				//check if user prefers ads free
				if (userPrefersAdFree)
				{
				    // User prefers to use a paid version of the app.
				    Debug.Log(TAG + "user choose UNKNOWN and Prepare Ads Free");
				}
				else
				{
				    //request for non-personalized ads
				    Debug.Log(TAG + "user choose UNKNOWN");

					// Reached only when no ad-free preference was given; the ad-free branch
					// requests no ads and stays in this scene.
					AdBanner.current.RequestAds ();

					LoadNextLevel ();
				}
            }
        });
    }

    private void OnConsentFormError(string error)
    {
        // Same fallback as a failed info update: ads are requested and the next scene loads, with
        // the consent flag unchanged.
        dispatcher.InvokeAction(() =>
        {

            Debug.Log(TAG + " OnConsentFormError");
            Debug.Log(" error: " + error);
            Debug.Log(TAG +" OnConsentFormError: "+ error);

			AdBanner.current.RequestAds ();

			LoadNextLevel ();
        });
    }

}
