/*
 * Binds one AdProvider to a list row: SetData stores it and shows its name, and ClickProvider
 * opens its policy link.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdProviderController : MonoBehaviour 
{
	private AdProvider adProvider;
	public Text providerName;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	//set provider data
	public void SetData (AdProvider adProvider) 
	{
		// A null provider is ignored, so any earlier provider and label stay in place.
		if (adProvider != null)
		{
			this.adProvider = adProvider;
			UpdateProviderName(this.adProvider.company_name);
		}
	}

	//update provider name
	private void UpdateProviderName(string val)
	{
		if (providerName != null)
		{
			providerName.text = val;
		}
	}

	public void ClickProvider()
	{
		if(adProvider != null)
		{
			Application.OpenURL(adProvider.policy_url);
		}
	}
}
