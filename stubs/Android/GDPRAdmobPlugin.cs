// Stand-in for the Android side, not the device: the Java class behind GDPRAdmobPlugin and the consent
// service behind it. AndroidJavaObject finds it by its Java class name; it answers through the listener proxy.
// The consent form is shown on standard output and the user's pick is read from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;

namespace com.gigadrillgames.androidplugin.gdpradmob
{
    public class GDPRAdmobPlugin
    {
        public class AdProvider
        {
            public string company_id;
            public string company_name;
            public string policy_url;
        }

        public static int debug;
        public static string testDeviceID;
        public static bool underAge;
        public static bool isInEU;
        public static int consentStatus = 2;

        static AndroidJavaProxy listener;
        static List<AdProvider> adProviders = new List<AdProvider>();
        static List<string> formChoices;
        static bool formLoaded;

        // a new device: status unknown, no form, no listener
        public static void Reset()
        {
            debug = 0;
            testDeviceID = null;
            underAge = isInEU = formLoaded = false;
            consentStatus = 2;
            listener = null;
            formChoices = null;
        }

        // the consent service's ad providers for the publisher, from a JSON file
        public static void ReadAdProviders(string path)
        {
            adProviders = JsonConvert.DeserializeObject<List<AdProvider>>(File.ReadAllText(path));
        }

        public static void setDebug(int value) { debug = value; }
        public static void setTestDevice(string value) { testDeviceID = value; }
        public static void setUnderAge(bool value) { underAge = value; }
        public static void setToEU(bool value) { isInEU = value; }
        public static void setConsentStatus(int value) { consentStatus = value; }
        public static void setGDPRAdmobListener(AndroidJavaProxy value) { listener = value; }

        static void Answer(string method, params object[] args)
        {
            if (listener != null)
            {
                listener.Invoke(method, args);
            }
        }

        public static void checkConsent(string[] publisherIds)
        {
            if (publisherIds.All(id => id == null) || publisherIds.Any(id => id != null && !Regex.IsMatch(id, "^pub-[0-9]+$")))
            {
                Answer("FailedToUpdateConsentInfo", "invalid publisher ID: " + string.Join(", ", publisherIds));
            }
            else
            {
                Answer("ConsentInfoUpdated", consentStatus, isInEU);
            }
        }

        public static void createConsentForm(string privacyUrl, bool removeFreeOption)
        {
            Uri uri;
            formLoaded = false;
            formChoices = null;
            if (!Uri.TryCreate(privacyUrl, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                Answer("PrivacyURLMalformedError", privacyUrl);
                return;
            }
            formChoices = new List<string> { "personalized", "non-personalized" };
            if (!removeFreeOption)
            {
                formChoices.Add("ad-free");
            }
        }

        public static void loadConsentForm()
        {
            if (formChoices == null || underAge)
            {
                Answer("ConsentFormError", formChoices == null ? "no consent form created" : "user is tagged under age of consent");
                return;
            }
            formLoaded = true;
            Answer("ConsentFormLoaded");
        }

        public static void showConsentForm()
        {
            if (!formLoaded)
            {
                Answer("ConsentFormError", "consent form is not loaded");
                return;
            }
            Answer("ConsentFormOpened");
            int pick = 0;
            while (pick == 0)
            {
                Console.WriteLine("Consent form, type your pick: " + string.Join(", ", formChoices.Select((c, i) => (i + 1) + " " + c)));
                string line = Console.ReadLine();
                if (line == null)
                {
                    break;
                }
                if (!int.TryParse(line.Trim(), out pick) || pick < 1 || pick > formChoices.Count)
                {
                    pick = 0;
                }
            }
            formLoaded = false;
            // 1 personalized -> 0, 2 non-personalized -> 1, ad-free or no choice -> 2 (unknown)
            consentStatus = pick == 1 || pick == 2 ? pick - 1 : 2;
            Answer("ConsentFormClosed", consentStatus, pick == 3);
        }

        public static void getAdProviders()
        {
            Answer("GetAdProviders", JsonConvert.SerializeObject(adProviders));
        }
    }
}
