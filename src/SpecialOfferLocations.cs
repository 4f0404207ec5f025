/// <summary>
/// String keys naming where a special offer can appear: home screen or game over.
/// </summary>
public static class SpecialOfferLocations
{
    public const string LOCATION_HOME_SCREEN = "location_home_screen";
	public const string LOCATION_GAME_OVER = "location_game_over";

}
