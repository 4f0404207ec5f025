/*
 * A singleton whose Init, InitialiseTenjin and ProductPurchased bodies are empty, so calling them
 * has no effect.
 */
using Core.Utils;

namespace Core.Analytics
{
	public class TenjinSetup : MonoSingleton<TenjinSetup>
	{
		#region Monobehaviour functions

		protected override void Init()
		{

		}

		#endregion

		public void InitialiseTenjin()
		{
		}

		public void ProductPurchased(decimal price, string currencyCode, string productCode)
		{

		}
	}
}
