// Stand-in for Unity IAP (namespace UnityEngine.Purchasing): the billing service the game's
// Core.Market.AppStore talks to. It lists the products asked for, but every purchase and every
// restore answers unpaid (failed). Only a test's own call to BillingStandIn.LetNextPurchaseSucceed()
// lets exactly one following purchase succeed. No key, no bypass.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }
		public string isoCurrencyCode { get; private set; }
		public decimal localizedPrice { get; private set; }

		public ProductMetadata(string priceString, string currencyCode, decimal price)
		{
			localizedPriceString = priceString;
			isoCurrencyCode = currencyCode;
			localizedPrice = price;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
		public string receipt { get; internal set; }
		public string transactionID { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			// The stand-in store has no price list: every product shows the same price.
			metadata = new ProductMetadata("$0.99", "USD", 0.99m);
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		private List<Product> m_products = new List<Product>();

		public Product[] all { get { return m_products.ToArray(); } }

		public Product WithID(string id)
		{
			return m_products.Find((p) => p.definition.id == id);
		}

		internal void Add(Product product)
		{
			if (WithID(product.definition.id) == null)
			{
				m_products.Add(product);
			}
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IGooglePlayStoreExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IPurchasingModule
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		private static StandardPurchasingModule s_instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return s_instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal HashSet<ProductDefinition> m_products = new HashSet<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>
		/// Answers at once: the store lists every product asked for.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StandInStore store = new StandInStore(listener);
			store.AddDefinitions(builder.m_products);
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>
	/// The test-only control of the stand-in store.
	/// </summary>
	public static class BillingStandIn
	{
		internal static bool s_nextPurchaseSucceeds = false;
		internal static int s_transactionCount = 0;

		// A permission no purchase used is gone with a restart.
		static BillingStandIn()
		{
			Host.Resetting += () => s_nextPurchaseSucceeds = false;
		}

		/// <summary>
		/// Lets the next purchase (one only) succeed. Only tests call this.
		/// </summary>
		public static void LetNextPurchaseSucceed()
		{
			s_nextPurchaseSucceeds = true;
		}
	}

	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
	{
		private IStoreListener m_listener;
		private ProductCollection m_products = new ProductCollection();

		public StandInStore(IStoreListener listener)
		{
			m_listener = listener;
		}

		public ProductCollection products { get { return m_products; } }

		internal void AddDefinitions(IEnumerable<ProductDefinition> definitions)
		{
			foreach (ProductDefinition definition in definitions)
			{
				m_products.Add(new Product(definition));
			}
		}

		public void FetchAdditionalProducts(HashSet<ProductDefinition> definitions, Action successCallback, Action<InitializationFailureReason> failCallback)
		{
			AddDefinitions(definitions);
			if (successCallback != null)
			{
				successCallback();
			}
		}

		public void InitiatePurchase(Product product)
		{
			if (product == null || m_products.WithID(product.definition.id) == null)
			{
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				return;
			}

			if (!BillingStandIn.s_nextPurchaseSucceeds)
			{
				// Unpaid: the stand-in never takes money.
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}

			BillingStandIn.s_nextPurchaseSucceeds = false;
			BillingStandIn.s_transactionCount++;
			product.transactionID = "standin-" + BillingStandIn.s_transactionCount;
			product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
			m_listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			// Nothing was ever paid, so a restore finds nothing and fails.
			if (callback != null)
			{
				callback(false);
			}
		}
	}
}
