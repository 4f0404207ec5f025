// Stand-in for the AppsFlyer attribution SDK's AppsFlyerTrackerCallbacks: only the constants the
// game reads. No attribution data is fetched.

public class AppsFlyerTrackerCallbacks
{
	/// <summary>
	/// The conversion status ("af_status") AppsFlyer reports for an install with no campaign.
	/// </summary>
	public const string CONVERSION_STATUS_ORGANIC = "Organic";
}
