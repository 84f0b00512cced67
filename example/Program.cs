// The Unity host's part: builds a scene's objects in code, sets their inspector fields from the
// command line and runs frames on the engine stand-in.
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Device = com.gigadrillgames.androidplugin.gdpradmob.GDPRAdmobPlugin;

public static class Program
{
    public static int Main(string[] args)
    {
        // launch needs at least three arguments; the ad-free option is on only when a fourth
        // argument is exactly "adfree", and three frames then run Start and Update on the new
        // scripts.
        if (args.Length >= 3 && args[0] == "launch")
        {
            LaunchScene(args[1], args[2], args.Length > 3 && args[3] == "adfree");
            Engine.RunFrames(3);
            return 0;
        }
        if (args.Length == 2 && args[0] == "sample1")
        {
            // Loads the provider list into Device before the scene is built, so the later
            // GetAdProviders answer carries this file's providers.
            Device.ReadAdProviders(args[1]);
            ShowCustomConsentDemo demo = Sample1Scene();
            GDPRAdmobDemoController controller = demo.demoController;
            // One frame first, so every script's Start has run before the click.
            Engine.RunFrames(1);

            demo.ClickGetAdProviders();
            Engine.RunFrames(1);
            Console.WriteLine("panels active: first " + controller.gdprFirstPanel.activeSelf + ", custom consent " + controller.customConsentPanel.activeSelf
                + ", ad provider details " + controller.adproviderDetailsPanel.activeSelf + ", ask no relevant " + controller.askNoRelevantPanel.activeSelf);

            //one item of the provider list
            AdProviderController item = new GameObject().AddComponent<AdProviderController>();
            item.providerName = item.gameObject.AddComponent<Text>();
            // Builds the item from the first element of the same file; an empty array throws here.
            item.SetData(JsonConvert.DeserializeObject<AdProvider[]>(File.ReadAllText(args[1]))[0]);
            Console.WriteLine("provider item text: " + item.providerName.text);
            item.ClickProvider();
            demo.ClickExit();
            return 0;
        }
        // Any other argument list prints the usage and exits with 2.
        Console.WriteLine("usage: launch PUBLISHER_ID PRIVACY_URL [adfree] | sample1 PROVIDERS_JSON");
        return 2;
    }

    //the launch scene: the consent script and the banner
    public static GDPRAdmobDemo LaunchScene(string publisherID, string privacyUrl, bool showAdFreeOption)
    {
        // AddComponent runs Awake at once, before the fields below are set, so the script sees
        // these values only from Start, in the frames the caller runs.
        GDPRAdmobDemo demo = new GameObject().AddComponent<GDPRAdmobDemo>();
        demo.publisherID = publisherID;
        demo.privacyUrl = privacyUrl;
        demo.ShowAdFreeOption = showAdFreeOption;
        // The banner's Awake stores it in AdBanner.current.
        new GameObject().AddComponent<AdBanner>();
        return demo;
    }

    //DemoSample1: the panel controller with its four panels, the first shown, and the demo wired to it
    public static ShowCustomConsentDemo Sample1Scene()
    {
        GDPRAdmobDemoController controller = new GameObject().AddComponent<GDPRAdmobDemoController>();
        controller.gdprFirstPanel = new GameObject();
        controller.customConsentPanel = new GameObject();
        controller.adproviderDetailsPanel = new GameObject();
        controller.askNoRelevantPanel = new GameObject();
        // Leaves only gdprFirstPanel active, so the controller's pages start from the first.
        controller.customConsentPanel.SetActive(false);
        controller.adproviderDetailsPanel.SetActive(false);
        controller.askNoRelevantPanel.SetActive(false);
        ShowCustomConsentDemo demo = new GameObject().AddComponent<ShowCustomConsentDemo>();
        demo.demoController = controller;
        return demo;
    }
}
