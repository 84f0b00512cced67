/*
 * Checks the custom consent sample: getting the ad providers and logging them, an
 * AdProviderController showing a provider and opening its policy URL, and the controller stepping
 * through its four panels. Panel state is read as a string of shown panel numbers.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Device = com.gigadrillgames.androidplugin.gdpradmob.GDPRAdmobPlugin;

public class CustomConsentDemoTests : SceneTest
{
    /// <summary>
    /// Lists the 1-based numbers of the active panels in order, e.g. first and third active gives
    /// "13" and none gives ""; an expected single digit means exactly one panel shows.
    /// </summary>
    private static string Shown(GDPRAdmobDemoController c)
    {
        GameObject[] panels = { c.gdprFirstPanel, c.customConsentPanel, c.adproviderDetailsPanel, c.askNoRelevantPanel };
        string shown = "";
        for (int i = 0; i < panels.Length; i++)
        {
            shown += panels[i].activeSelf ? (i + 1).ToString() : "";
        }
        return shown;
    }

    [Fact]
    public void AdProvidersAreLoggedAndCustomConsentPanelShown()
    {
        string file = Path.GetTempFileName();
        // The second provider has only company_id; its other fields go back as null when the list
        // is serialized, and the asserts cover only index 0.
        File.WriteAllText(file, "[{\"company_id\":\"7\",\"company_name\":\"Ads Co\",\"policy_url\":\"https://ads.example.com/p\"},{\"company_id\":\"8\"}]");
        Device.ReadAdProviders(file);
        ShowCustomConsentDemo demo = Program.Sample1Scene();
        GDPRAdmobDemoController controller = demo.demoController;
        Engine.RunFrames(1);

        demo.ClickGetAdProviders();
        Engine.RunFrames(1);
        demo.ClickExit();

        Assert.Contains("index 0 company_id 7", Output);
        Assert.Contains("index 0 company_name Ads Co", Output);
        Assert.Contains("index 0 policy_url https://ads.example.com/p", Output);
        Assert.Equal("2", Shown(controller));
        // ClickExit is expected to print Application.Quit last.
        Assert.EndsWith("Application.Quit", Output.Trim());
    }

    [Fact]
    public void ProviderItemShowsNameAndOpensPolicy()
    {
        AdProviderController item = new GameObject().AddComponent<AdProviderController>();
        item.providerName = item.gameObject.AddComponent<Text>();
        // The final assert needs Output to be just the one OpenURL line, so this click must print
        // nothing.
        item.ClickProvider(); // no provider yet: opens nothing

        item.SetData(new AdProvider { company_name = "Ads Co", policy_url = "https://ads.example.com/p" });
        item.ClickProvider();

        Assert.Equal("Ads Co", item.providerName.text);
        Assert.Equal("Application.OpenURL: https://ads.example.com/p", Output.Trim());
    }

    [Fact]
    public void NextPageAndHidePrevPanelKeepOnePanelShown()
    {
        GDPRAdmobDemoController controller = Program.Sample1Scene().demoController;
        // From panel 1 each nextPage moves one step, 1 to 2, then 2 to 3 and 3 to 4, and a fourth
        // call leaves 4.
        controller.nextPage();
        Assert.Equal("2", Shown(controller));
        controller.nextPage();
        controller.nextPage();
        controller.nextPage(); // the last panel has no next
        Assert.Equal("4", Shown(controller));

        // Showing panel 2 over 4 and then HidePrevPanel is expected to hide 4, leaving "2"; the
        // same with 3 over 2 leaves "3", and nextPage then goes on from 3 to 4.
        controller.ShowHideCustomConsentPanel(true);
        controller.HidePrevPanel();
        Assert.Equal("2", Shown(controller));
        controller.ShowHideAdproviderDetailsPanel(true);
        controller.HidePrevPanel();
        Assert.Equal("3", Shown(controller));
        controller.nextPage();
        Assert.Equal("4", Shown(controller));
    }
}
