using UnityEngine;
using Newtonsoft.Json;

public class ShowCustomConsentDemo : MonoBehaviour
{

    private const string TAG = "[ShowCustomConsentDemo]: ";



    private GDPRAdmobPlugin gdprAdmobPlugin;
    private AUP.Dispatcher dispatcher;

    public GDPRAdmobDemoController demoController;

    /// <summary>
    /// Instances are fetched in Awake so Start and the button handlers can use them.
    /// </summary>
    private void Awake()
    {
        //get Dispatcher instance
        dispatcher = AUP.Dispatcher.GetInstance();

        //get GDPRAdmobPlugin instance
        gdprAdmobPlugin = GDPRAdmobPlugin.GetInstance();
    }

    private void Start()
    {

        //call to init the plugin
        gdprAdmobPlugin.Init();

        //set debug mode
        gdprAdmobPlugin.SetDebug(0);

        //set test device ID 
        gdprAdmobPlugin.SetTestDevice("TEST_DEVICE_ID_PLACEHOLDER");

        //set is test to try out your gdpr consentform
        gdprAdmobPlugin.SetToEU(true);

        //subscribe to callback listener
        AddListener();
    }

    private void OnDestroy()
    {
        //unsubscribe to callback listener
        RemoveListener();
    }

    /// <summary>
    /// The plugin object survives scene loads, so the handler must be removed in OnDestroy or the
    /// plugin keeps a reference to this destroyed component.
    /// </summary>
    private void AddListener()
    {
        gdprAdmobPlugin.OnPopulateGetAdProviders += OnPopulateGetAdProviders;
    }

    private void RemoveListener()
    {
        gdprAdmobPlugin.OnPopulateGetAdProviders -= OnPopulateGetAdProviders;
    }

    //call to get adproviders info
    public void ClickGetAdProviders()
    {
        if (gdprAdmobPlugin != null)
        {
            gdprAdmobPlugin.GetAdProviders();
        }
    }

    //call to show custom consentform
    public void ShowHideCustomConsentForm()
    {
        if (demoController != null)
        {
            demoController.nextPage();
        }

    }

    public void ClickExit()
    {
        Application.Quit();
    }


    // adProviders := arg[0].(string)
    private void OnPopulateGetAdProviders(string adProviders)
    {
        Debug.Log(TAG + "out OnPopulateGetAdProviders");
        // The body runs through the dispatcher rather than directly inside the plugin callback.
        dispatcher.InvokeAction(() =>
        {
            Debug.Log(TAG + "in OnPopulateGetAdProviders");
            Debug.Log(" adProviders: " + adProviders);

            AdProvider[] myAdProvider = JsonConvert.DeserializeObject<AdProvider[]>(adProviders);

            // Expects at least one provider in the array, since element 0 is read directly.
            Debug.Log(TAG + " myAdProvider sample index 0 company_id " + myAdProvider[0].company_id);
            Debug.Log(TAG + " myAdProvider sample index 0 company_name " + myAdProvider[0].company_name);
            Debug.Log(TAG + " myAdProvider sample index 0 policy_url " + myAdProvider[0].policy_url);

            ShowHideCustomConsentForm();

        });
    }
}
