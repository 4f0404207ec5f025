using Evrario.Market;
using LanneVik;

namespace Core.Events {

	/// <summary>
	/// Static hub for special offer events. The events are static, so each subscriber has to remove
	/// its handler when destroyed.
	/// </summary>
	public class SpecialOfferEvents {

		/// <summary>
		/// The special offer popup's purchase ended with result.
		/// </summary>
		public delegate void SpecialOfferPurchasedDelegate(Product product, ProductManager.PurchaseResult result);
		public static event SpecialOfferPurchasedDelegate SpecialOfferPurchased;
		public static void SendSpecialOfferPurchased(Product product, ProductManager.PurchaseResult result) {
			if (SpecialOfferPurchased != null) {
				SpecialOfferPurchased(product, result);
			}
		}
	}
}
