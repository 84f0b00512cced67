/// <summary>
/// Serializable record of one ad provider's id, display name and policy link.
/// </summary>
[System.Serializable]
public class AdProvider
{
    public string company_id;
    public string company_name;
    public string policy_url;
}
