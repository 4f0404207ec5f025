/// <summary>
/// The theme's data for one catalogue item (asset data under Resources/InventoryItems/).
/// </summary>
public class ThemeItemAccessor : InventoryItemAccessor
{
}
