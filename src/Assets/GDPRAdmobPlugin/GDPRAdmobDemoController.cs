/*
 * Steps through four consent panels numbered 1 to 4 in a fixed order. Each ShowHide method toggles
 * its panel. Only when that panel is assigned does it move currentPanel into prevPanel and set
 * currentPanel to its own number, whether it showed or hid. nextPage hides the current panel and
 * shows the next one, and does nothing at 4.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;


public class GDPRAdmobDemoController : MonoBehaviour 
{
	public GameObject gdprFirstPanel;
	public GameObject customConsentPanel;
	public GameObject adproviderDetailsPanel;
	public GameObject askNoRelevantPanel;

	private int prevPanel;
	/// <summary>
	/// Starts at 1, the first panel.
	/// </summary>
	private int currentPanel = 1;

	public void HidePrevPanel()
	{
		//hiding changes no panel that is shown
		int shownPanel = currentPanel;
		// Example: with current 2 and prev 1, hiding panel 1 sets prev to 2 and current to 1, then
		// current is restored to 2, so prev ends equal to current.
		if (prevPanel == 1)
		{
			ShowHideGDPRFirstPanel(false);
		}else if (prevPanel == 2)
		{
			ShowHideCustomConsentPanel(false);
		}else if (prevPanel == 3)
		{
			ShowHideAdproviderDetailsPanel(false);
		}
		else if (prevPanel == 4)
		{
			ShowHideAskNoRelevantPanel(false);
		}
		currentPanel = shownPanel;
	}

	//hide the shown panel and show the next one
	public void nextPage()
	{
		// From 1, both calls run, leaving prev 1 and current 2. If the next panel is unassigned,
		// current stays at the hidden panel's number.
		if (currentPanel == 1)
		{
			ShowHideGDPRFirstPanel(false);
			ShowHideCustomConsentPanel(true);
		}else if (currentPanel == 2)
		{
			ShowHideCustomConsentPanel(false);
			ShowHideAdproviderDetailsPanel(true);
		}else if (currentPanel == 3)
		{
			ShowHideAdproviderDetailsPanel(false);
			ShowHideAskNoRelevantPanel(true);
		}
	}

	public void ShowHideGDPRFirstPanel(bool val)
	{
		if(gdprFirstPanel != null)
		{
			gdprFirstPanel.gameObject.SetActive(val);
			prevPanel = currentPanel;
			currentPanel = 1;
		}
	}

	public void ShowHideCustomConsentPanel(bool val)
	{
		if(customConsentPanel != null)
		{
			customConsentPanel.gameObject.SetActive(val);
			prevPanel = currentPanel;
			currentPanel = 2;
		}
	}

	public void ShowHideAdproviderDetailsPanel(bool val)
	{
		if(adproviderDetailsPanel != null)
		{
			adproviderDetailsPanel.gameObject.SetActive(val);
			prevPanel = currentPanel;
			currentPanel = 3;
		}
	}

	public void ShowHideAskNoRelevantPanel(bool val)
	{
		if(askNoRelevantPanel != null)
		{
			askNoRelevantPanel.gameObject.SetActive(val);
			prevPanel = currentPanel;
			currentPanel = 4;
		}
	}
}
