/*
 * Drives the plugin wrapper against the Android side: each call goes through, the answer returns
 * by the callback proxy, and the constructor's handlers record it as a short string, so each test
 * compares the answers list in order. The last test checks that Dispatcher holds actions from
 * other threads until a frame's Update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using AUP;
using UnityEngine;
using Xunit;

public class PluginBridgeTests : SceneTest
{
    private readonly GDPRAdmobPlugin plugin;
    private readonly List<string> answers = new List<string>();

    /// <summary>
    /// xUnit builds a new instance for each test, so the answers list starts empty every time.
    /// </summary>
    public PluginBridgeTests()
    {
        plugin = GDPRAdmobPlugin.GetInstance();
        plugin.Init();
        plugin.OnConsentInfoUpdated += (status, isInEU) => answers.Add("info " + status + " " + isInEU);
        plugin.OnFailedToUpdateConsentInfo += error => answers.Add("failed");
        plugin.OnPrivacyURLMalformedError += url => answers.Add("malformed " + url);
        plugin.OnConsentFormLoaded += () => answers.Add("loaded");
        plugin.OnConsentFormOpened += () => answers.Add("opened");
        plugin.OnConsentFormClosed += (status, adFree) => answers.Add("closed " + status + " " + adFree);
        plugin.OnConsentFormError += error => answers.Add("error");
    }

    [Fact]
    public void ConsentInfoRoundTripAndBadPublisherID()
    {
        plugin.SetToEU(true);
        plugin.SetConsentStatus(1);
        // A null ID beside a valid one passes; "ca-app-pub-123" and "" fail ^pub-[0-9]+$, so one
        // info answer with the status and EU flag set above comes first, then two failures.
        plugin.CheckConsent(new string[] { "pub-123", null });
        plugin.CheckConsent(new string[] { "ca-app-pub-123" });
        plugin.CheckConsent(new string[] { "" });

        Assert.Equal(new[] { "info 1 True", "failed", "failed" }, answers);
    }

    [Fact]
    public void ConsentFormRoundTrip()
    {
        // With removeFreeOption false the form has three choices; pick 3 gives status 2 and the
        // ad-free flag true.
        Console.SetIn(new StringReader("3\n"));
        plugin.CreateConsentForm("https://example.com/privacy", false);
        plugin.LoadConsentForm();
        plugin.ShowConsentForm();

        Assert.Equal(new[] { "loaded", "opened", "closed 2 True" }, answers);
    }

    [Fact]
    public void ConsentFormErrors()
    {
        plugin.LoadConsentForm(); // no form
        plugin.ShowConsentForm(); // not loaded
        // The ftp URL answers malformed and leaves no form; the good URL after it answers nothing,
        // and the load then fails for the under-age flag.
        plugin.CreateConsentForm("ftp://example.com/privacy", true);
        plugin.SetUnderAge(true);
        plugin.CreateConsentForm("https://example.com/privacy", true);
        plugin.LoadConsentForm();

        Assert.Equal(new[] { "error", "error", "malformed ftp://example.com/privacy", "error" }, answers);
    }

    [Fact]
    public async Task DispatcherRunsActionsFromAnyThreadInOrderOnUpdate()
    {
        Dispatcher dispatcher = Dispatcher.GetInstance();
        List<string> ran = new List<string>();
        // Awaiting Task.Run queues a before b; a queues c while it runs, and the Update loop keeps
        // draining, so all three run in one frame in the order a, b, c.
        await Task.Run(() => dispatcher.InvokeAction(() => { ran.Add("a"); dispatcher.InvokeAction(() => ran.Add("c")); }));
        dispatcher.InvokeAction(() => ran.Add("b"));
        // Nothing runs before a frame calls Update.
        Assert.Empty(ran);

        Engine.RunFrames(1);

        Assert.Equal(new[] { "a", "b", "c" }, ran);
    }
}
