namespace Evrario.Market
{
	/// <summary>
	/// Currencies.
	/// 
	/// A collection of string constants of currency codes.
	/// </summary>
	public class Currencies
	{
		#region Currency Dictionary

		/// <summary>
		/// Must match the currency code keys used in Bank.balances and mutation history.
		/// </summary>
		public const string CURRENCY_COINS = "coin";

		#endregion
	}
}
