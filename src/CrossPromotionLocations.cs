/// <summary>
/// Names of the cross promotion locations the game configures; they match the name of a
/// CrossPromotionLocationInfo from the server.
/// </summary>
public static class CrossPromotionLocations
{
	public const string INTERSTITIAL = "interstitial";
	public const string BOOT_INTERS = "boot_interstitial";
	public const string BANNER = "banner";
}
