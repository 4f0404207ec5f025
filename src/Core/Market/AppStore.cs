using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Core.Market
{
	/// <summary>
	/// The game's side of the app store (Unity IAP). It asks the store for the products the server
	/// lists, buys and restores them, and reports each answer to its delegate.
	/// </summary>
	public class AppStore : IStoreListener
	{
		/// <summary>
		/// What the store reports back.
		/// </summary>
		public interface IDelegate
		{
			void OnFetchedAppStoreProducts(ProductCollection appStoreProducts);
			void OnAppStorePurchasedComplete(UnityEngine.Purchasing.Product product);
			void OnAppStorePurchasedFailed();
		}

		#region Private Variables

		private IDelegate m_delegate;
		private IStoreController m_storeController;
		private IExtensionProvider m_storeExtensions;

		#endregion

		#region Public Methods

		public void Initialise(IDelegate appStoreDelegate)
		{
			m_delegate = appStoreDelegate;
		}

		/// <summary>
		/// Asks the store for these products. The first call initialises the store; later calls add
		/// the products it does not know yet.
		/// </summary>
		public void FetchProducts(List<string> products, List<string> consumables, List<string> subscriptions)
		{
			ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			HashSet<ProductDefinition> definitions = new HashSet<ProductDefinition>();

			AddProducts(builder, definitions, products, ProductType.NonConsumable);
			AddProducts(builder, definitions, consumables, ProductType.Consumable);
			AddProducts(builder, definitions, subscriptions, ProductType.Subscription);

			if (m_storeController == null)
			{
				UnityPurchasing.Initialize(this, builder);
			}
			else
			{
				m_storeController.FetchAdditionalProducts(definitions, OnAdditionalProductsFetched, OnInitializeFailed);
			}
		}

		/// <summary>
		/// Buys a product by its id. Without the store or the product, the purchase fails at once.
		/// </summary>
		public void BuyProductID(string productID)
		{
			UnityEngine.Purchasing.Product product = null;
			if (m_storeController != null)
			{
				product = m_storeController.products.WithID(productID);
			}

			if (product != null && product.availableToPurchase)
			{
				m_storeController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("AppStore: cannot buy " + productID);
				ReportPurchaseFailed();
			}
		}

		/// <summary>
		/// Asks the store to restore the player's purchases. Each restored product arrives as a
		/// completed purchase; a failed restore is reported as a failed purchase.
		/// </summary>
		public void RestorePurchases()
		{
			if (m_storeController == null || m_storeExtensions == null)
			{
				ReportPurchaseFailed();
				return;
			}

			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
			{
				m_storeExtensions.GetExtension<IAppleExtensions>().RestoreTransactions(OnTransactionsRestored);
			}
			else
			{
				m_storeExtensions.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions(OnTransactionsRestored);
			}
		}

		#endregion

		#region IStoreListener

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			m_storeController = controller;
			m_storeExtensions = extensions;

			if (m_delegate != null)
			{
				m_delegate.OnFetchedAppStoreProducts(m_storeController.products);
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("AppStore: store not available: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			if (m_delegate != null)
			{
				m_delegate.OnAppStorePurchasedComplete(e.purchasedProduct);
			}

			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
		{
			Debug.Log("AppStore: purchase failed: " + failureReason);
			ReportPurchaseFailed();
		}

		#endregion

		#region Private Methods

		private void AddProducts(ConfigurationBuilder builder, HashSet<ProductDefinition> definitions, List<string> ids, ProductType type)
		{
			if (ids == null)
			{
				return;
			}

			foreach (string id in ids)
			{
				builder.AddProduct(id, type);
				definitions.Add(new ProductDefinition(id, id, type));
			}
		}

		private void OnAdditionalProductsFetched()
		{
			if (m_delegate != null)
			{
				m_delegate.OnFetchedAppStoreProducts(m_storeController.products);
			}
		}

		private void OnTransactionsRestored(bool success)
		{
			if (!success)
			{
				ReportPurchaseFailed();
			}
		}

		private void ReportPurchaseFailed()
		{
			if (m_delegate != null)
			{
				m_delegate.OnAppStorePurchasedFailed();
			}
		}

		#endregion
	}
}
