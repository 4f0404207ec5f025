/*
 * Runs in-game product purchases. It loads the product catalogue from the game server, asks the
 * platform app store to verify and price the receipt-based products, and sends each purchase
 * either through the store or through soft currency. A single m_purchaseInProgress slot gates
 * purchases and restores, and m_finishedCallback holds the one caller waiting for a result. A
 * store purchase is applied to the local inventory at once, saved as a pending receipt in
 * PlayerPrefs and sent to the purchase server; the pending entry is dropped once the server
 * confirms or rejects it. Server and store results arrive through the three delegate interfaces,
 * so the catalogue must be fetched before purchases or restores can match products.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Market;
using LanneVik;
using System;
using Core.Utils;
using FenvaDex;
using Core.Events;
using Core.Analytics;
using Evrario.Utils;

namespace Evrario.Market
{
    /// <summary>
    /// Singleton that acts as delegate for the product server, the purchase server and the app
    /// store wrapper, so their results come back as calls on this instance.
    /// </summary>
    public class ProductManager : MonoSingleton<ProductManager>, ProductServer.IDelegate, PurchaseServer.IDelegate, AppStore.IDelegate
    {
        /// <summary>
        /// Subset of m_evrarioProducts that the store reported as available to purchase. It is
        /// refilled on every store fetch, and a store purchase is only started for a code found
        /// here.
        /// </summary>
        private List<Product> m_storeVerifiedProducts = new List<Product>();  // the ones that have been verified by store
        /// <summary>
        /// Full catalogue from the game server, rebuilt on each products response; lookups by code
        /// or client ID scan it in order.
        /// </summary>
        private List<Product> m_evrarioProducts = new List<Product>();            // the ones Evrario wants us to have
        /// <summary>
        /// Categories from the last products response, keyed by category objectID; each product's
        /// category value is looked up here.
        /// </summary>
        private Dictionary<string, ProductCategory> m_productCategories = new Dictionary<string, ProductCategory>();
        /// <summary>
        /// Source of the no-ads and subscription product IDs; replaced by RegisterProducts.
        /// </summary>
        private Products m_products = null;

        private AppStore m_appStore;
        /// <summary>
        /// Caller waiting for the current purchase or restore. Each Buy or Restore call overwrites
        /// it, even when the new request is then ignored because another purchase is running.
        /// </summary>
        private Action<Product, PurchaseResult> m_finishedCallback;
        private ProductServer m_productServer;
        private PurchaseServer m_purchaseServer;
        private bool m_evrarioProductsReady = false;            

        /// <summary>
        /// Product currently being bought or restored. While it is non-null, new purchases,
        /// restores and the sending of saved receipts are blocked; FinishedPurchaseRoutine clears
        /// it.
        /// </summary>
        private Product m_purchaseInProgress = null;
        /// <summary>
        /// Store receipts applied locally but not yet confirmed by the server. They are loaded from
        /// and mirrored to PlayerPrefs under RESTORE_PREFS_KEY so they survive a restart.
        /// </summary>
        private RestoreProductsData m_productsToRestore;

        private const int PRODUCTS_REQUEST_CACHE_TIME = 1000 * 60 * 9;
        private const string RESTORE_PREFS_KEY = "products_restore";


        /// <summary>
        /// Outcome passed to the finished callback; NONE is used internally to clear the
        /// in-progress purchase without notifying the caller.
        /// </summary>
        public enum PurchaseResult
        {
            NONE,
            SUCCESS,
            SUCCESS_APP_STORE,
            CANNOT_AFFORD,
            ERROR,
        }

        /// <summary>
        /// Loads pending receipts first so the first products response can re-apply them. It then
        /// creates the servers with this instance as delegate, starts the store and requests
        /// products with a cache time of 0; the event handlers refetch products when the player
        /// changes.
        /// </summary>
        protected override void Init()
        {
            if (PlayerPrefs.HasKey(RESTORE_PREFS_KEY))
            {
                string productsJson = PlayerPrefs.GetString(RESTORE_PREFS_KEY, string.Empty);
                m_productsToRestore = JsonUtility.FromJson<RestoreProductsData>(productsJson);
            }

            m_productServer = new ProductServer(this);
            m_purchaseServer = new PurchaseServer(this);


            m_products = new Products();

            m_appStore = new AppStore();
            m_appStore.Initialise(this);

            // fetch products 
            GetServerProducts(0);

            EvrarioEvents.NewPlayer += HandleNewPlayer;
            EvrarioEvents.PlayerSwappedAccount += HandleSwappedAccount;

            InventoryEvents.InventoryFetched += HandleInventoryFetched;
        }

        public bool HasProducts()
        {
            return m_evrarioProducts.Count > 0;
        }

        /// <summary>
        /// Starts a store restore with no caller callback and sets the flag that makes each later
        /// store product fetch restore again; OnAppStorePurchasedComplete clears the flag.
        /// </summary>
        public void RestorePurchasesOnInitialised()
        {
            RestorePurchases(null);
            SaveDataManager.SetBool("upgrade_restore_required", true);
        }

        /// <summary>
        /// A new player gets a fresh catalogue, and any saved receipts are retried for that player.
        /// </summary>
        private void HandleNewPlayer(Player player)
        {
            GetServerProducts(0);
            TryToRestoreSavedRestores();
        }

        private void HandleSwappedAccount(Player player)
        {
            GetServerProducts(0);
        }

        private void HandleInventoryFetched(bool fromCache)
        {
            
        }

        private void GetServerProducts(int cacheTime)
        {
            m_productServer.GetProducts(cacheTime);
        }

        /// <summary>
        /// Rebuilds the catalogue from the server hits and splits receipt-based products into
        /// subscription, consumable and other code lists for the store fetch; soft-currency
        /// products never reach the store. Example: a receipt product with productType
        /// "subscription" goes to the subscription list even when consumable is set, because the
        /// type check comes first.
        /// </summary>
        private void TryFetchProducts(ResponseObjectHandler objHandler)
        {
            m_evrarioProducts.Clear();

            List<string> appStoreProducts = new List<string>();
            List<string> appStoreConsumables = new List<string>();   // used for 'deleting' unfinished transactions 
            List<string> appStoreSubscriptions = new List<string>();

            int numHits = objHandler.GetNumHits();
            for (int i = 0; i < numHits; i++)
            {
                Product product = objHandler.GetHitFromIndex<Product>(i);
                if (product != null)
                {
                    product.Print("Evrario product: " + product.code + " ");

                    if (product.requiresStoreReceipt)
                    {
                        if (product.productType == "subscription")
                        {
                            appStoreSubscriptions.Add(product.code);
                        }
                        else
                        {
                            if (product.consumable)
                            {
                                appStoreConsumables.Add(product.code);
                            }
                            else
                            {
                                appStoreProducts.Add(product.code);
                            }
                        }

                        // Placeholder price shown until OnFetchedAppStoreProducts copies the
                        // store's localised price string over it.
                        if (string.IsNullOrEmpty(product.localizedPrice))
                        {
                            product.localizedPrice = "-";
                        }
                    }


                    m_evrarioProducts.Add(product);
                }
            }

            m_appStore.FetchProducts(appStoreProducts, appStoreConsumables, appStoreSubscriptions);

            // Runs after the catalogue is rebuilt because matching saved receipts to products
            // needs the new list.
            AddAllRestoreDataToClientInventory();

            // Sending saved receipts needs an authenticated player; otherwise they wait for
            // HandleNewPlayer or a later purchase result.
            if (MonoSingleton<PlayerHandler>.Instance.HasAuthPlayer())
            {
                TryToRestoreSavedRestores();
            }
        }

        public void RegisterProducts(Products products)
        {
            m_products = products;
        }

        public string GetSubscriptionProductID()
        {
            return m_products.GetSubscriptionProductID();
        }

        /// <summary>
        /// True only when a no-ads client ID is registered, the catalogue holds a product with that
        /// ID and the inventory reports it purchased; any missing step gives false.
        /// </summary>
        public bool HasPurchasedNoAds()
        {
            bool purchased = false;

            string productClientID = m_products.GetNoAdsProduct();
            if (!string.IsNullOrEmpty(productClientID))
            {
                Product product = GetProductWithClientID(productClientID);
                if (product != null)
                {
                    purchased = MonoSingleton<InventoryItemManager>.Instance.HasPurchasedProduct(product);
                }
            }

            return purchased;
        }

        /// <summary>
        /// Returns true as soon as any subscription-type product in the catalogue is reported
        /// purchased, and false when there are none.
        /// </summary>
        public bool HasPurchasedSubscription()
        {
            bool purchased = false;

            foreach (Product p in m_evrarioProducts)
            {
                if (p.productType == "subscription")
                {
                    purchased = HasPurchasedProduct(p.clientID);
                    if (purchased)
                    {
                        return purchased;
                    }
                }
            }
            return purchased;
        }

        /// <summary>
        /// Goes through the singleton instance rather than this, and passes the lookup result on
        /// unchanged, which is null when no catalogue product has that client ID.
        /// </summary>
        public bool HasPurchasedProduct(string clientID)
        {
            Product product = MonoSingleton<ProductManager>.Instance.GetProductWithClientID(clientID);
            return MonoSingleton<InventoryItemManager>.Instance.HasPurchasedProduct(product);
        }

        public Product GetNoAdsProduct()
        {
            Product product = null;
            string productClientID = m_products.GetNoAdsProduct();
            if (!string.IsNullOrEmpty(productClientID))
            {
                product = GetProductWithClientID(productClientID);
            }
            return product;
        }

        /// <summary>
        /// A missing no-ads product is reported at once as ERROR with a null product; otherwise the
        /// normal purchase flow decides the result.
        /// </summary>
        public void BuyNoAds(Action<Product, PurchaseResult> finishedCallback)
        {
            Product noAdsProduct = GetNoAdsProduct();
            if (noAdsProduct != null)
            {
                BuyProduct(noAdsProduct, finishedCallback);
            }
            else
            {
                finishedCallback.Invoke(noAdsProduct, PurchaseResult.ERROR);
            }
        }

        /// <summary>
        /// Filters the catalogue to shop products and keeps catalogue order; with includeInactive
        /// false, products whose active flag is false are dropped.
        /// </summary>
        public List<Product> GetAllShopProducts(bool includeInactive = true)
        {
            var result = new List<Product>();

            foreach (Product p in m_evrarioProducts)
            {
                if (p.showInShop)
                {
                    if (includeInactive)
                    {
                        result.Add(p);
                    }
                    else if (p.active)
                    {
                        result.Add(p);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Same filter, limited to products whose category's code equals category. Every shop
        /// product's category ID must exist in m_productCategories, because the dictionary indexer
        /// is used directly.
        /// </summary>
        public List<Product> GetAllShopProducts(string category, bool includeInactive = true)
        {
            var result = new List<Product>();

            foreach (Product p in m_evrarioProducts)
            {
                if (p.showInShop && m_productCategories[p.category].code == category)
                {
                    if (includeInactive)
                    {
                        result.Add(p);
                    }
                    else if (p.active)
                    {
                        result.Add(p);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// First catalogue product with the given client ID, or null.
        /// </summary>
        public Product GetProductWithClientID(string clientID)
        {
            foreach (var p in m_evrarioProducts)
            {
                if ( p.clientID == clientID)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Looks a product up by its code, the ID shared with the store and the purchase server;
        /// null when absent.
        /// </summary>
        private Product GetEvrarioProduct(string productCode)
        {
            Product requestedProduct = null;
            if (m_evrarioProducts != null)
            {
                requestedProduct = m_evrarioProducts.Find((item) =>
                {
                    return item.code == productCode;
                });
            }
            return requestedProduct;
        }

        public Product GetProductFromProductCode(string productCode)
        {
            return GetEvrarioProduct(productCode);
        }

        // returns product with populated app store localisations
        public Product GetStoreVerifiedProduct(string productCode)
        {
            Product requestedProduct = null;
            if (m_storeVerifiedProducts != null)
            {
                requestedProduct = m_storeVerifiedProducts.Find((item) =>
                {
                    return item.code == productCode;
                });
            }
            return requestedProduct;
        }


        /// <summary>
        /// Starts a store purchase only when the store has verified the code; if not, nothing is
        /// started and the caller's callback is not invoked. The result arrives later through
        /// OnAppStorePurchasedComplete or OnAppStorePurchasedFailed.
        /// </summary>
        private void BuyIAPProductInternal(Product product)
        {
            // 1) make sure apple & google know about product
            Product verifiedProduct = GetStoreVerifiedProduct(product.code);
            if (verifiedProduct != null)
            {
                // Set before calling the store so the completion handler sees a purchase in
                // progress and records the receipt as a purchase, not a restore.
                m_purchaseInProgress = product;
                m_appStore.BuyProductID(product.code);
            }
        }

        /// <summary>
        /// Soft-currency purchases finish synchronously: items are granted, the cost is debited and
        /// the callback fires before this method returns.
        /// </summary>
        private void BuySoftCurrencyProductInternal(Product product)
        {
            if (MonoSingleton<BankManager>.Instance.CanAffordProduct(product))
            {
                m_purchaseInProgress = product;
                MonoSingleton<InventoryItemManager>.Instance.PurchaseInventoryItemsFromProduct(m_purchaseInProgress);
                // The debit is a negative amount in the product's cost currency; a cost of 50
                // gives a transaction of -50.
                MonoSingleton<MutationHistoryManager>.Instance.DoBankTransaction(m_purchaseInProgress.GetCostCurrency(), -m_purchaseInProgress.GetCost(), "none");
                SendSoftCurrencyPurchaseEvent(m_purchaseInProgress.objectID, m_purchaseInProgress.GetCostCurrency(), m_purchaseInProgress.GetCost());
                FinishedPurchaseRoutine(PurchaseResult.SUCCESS);
            }
            else
            {
                FinishedPurchaseRoutine(PurchaseResult.CANNOT_AFFORD);
            }
            
        }

        /// <summary>
        /// Entry point for either kind of purchase; a null product returns without calling back.
        /// The callback is stored before the in-progress check, so a request made while another
        /// purchase runs replaces the earlier callback but starts nothing.
        /// </summary>
        public void BuyProduct(Product product, Action<Product, PurchaseResult> finishedCallback)
        {
            if (product == null)
            {
                return;
            }

            m_finishedCallback = finishedCallback;
            if (m_purchaseInProgress == null)
            {
                if (product.requiresStoreReceipt)
                {
                    BuyIAPProductInternal(product);
                }
                else          // purchased via game currency
                {
                    BuySoftCurrencyProductInternal(product);
                }
            }
        }

        /// <summary>
        /// Store-only variant; a product that does not require a receipt is ignored without a
        /// callback.
        /// </summary>
        public void BuyIAPProduct(Product product, Action<Product, PurchaseResult> finishedCallback)
        {
            if (product != null && product.requiresStoreReceipt)
            {
                m_finishedCallback = finishedCallback;
                if (m_purchaseInProgress == null)
                {
                    BuyIAPProductInternal(product);
                }
            }
        }

        /// <summary>
        /// Currency-only variant; it does not check requiresStoreReceipt.
        /// </summary>
        public void BuySoftCurrencyProduct(Product product, Action<Product, PurchaseResult> finishedCallback)
        {
            if (product != null)
            {
                m_finishedCallback = finishedCallback;
                if (m_purchaseInProgress == null)
                {
                    BuySoftCurrencyProductInternal(product);
                }
            }
        }

        /// <summary>
        /// Analytics event for a completed soft-currency purchase.
        /// </summary>
        private void SendSoftCurrencyPurchaseEvent(string productID, string currencyType, int ammount)
        {
            var parameters = new List<Dispatcher.Param>();
            parameters.Add(new Dispatcher.Param("product_id", productID));
            parameters.Add(new Dispatcher.Param("currency_type", currencyType));
            parameters.Add(new Dispatcher.Param("amount", ammount));

            Dispatcher.SendEvent("purchased_product", parameters.ToArray());
        }

        public void BuyProduct(string productID, Action<Product, PurchaseResult> finishedCallback)
        {
            Product product = GetEvrarioProduct(productID);
            BuyProduct(product, finishedCallback);
        }

        public Product GetProduct(string productID)
        {
           return GetEvrarioProduct(productID);
        }


        /// <summary>
        /// Ignored, with no callback, while a purchase is in progress. Restored items then arrive
        /// one by one through OnAppStorePurchasedComplete with no purchase in progress, so they are
        /// saved with restore set.
        /// </summary>
        public void RestorePurchases(Action<Product, PurchaseResult> finishedCallback)
        {
            if (m_purchaseInProgress == null)
            {
                m_finishedCallback = finishedCallback;
                    
                m_appStore.RestorePurchases();
            }
        }


        /// <summary>
        /// Clears the in-progress slot first so the callback can start another purchase. Any result
        /// but NONE invokes the callback once and drops it; NONE notifies nobody and leaves the
        /// callback stored.
        /// </summary>
        private void FinishedPurchaseRoutine(PurchaseResult result = PurchaseResult.NONE)
        {
            Product product = m_purchaseInProgress;
            m_purchaseInProgress = null;

            if (result != PurchaseResult.NONE && m_finishedCallback != null)
            {
                m_finishedCallback.Invoke(product, result);
                m_finishedCallback = null;
            }
        }

        /// <summary>
        /// Called when the purchase server accepts a receipt. Each confirmed code is dropped from
        /// the saved receipts, and its locally applied side effects are removed from the inventory.
        /// </summary>
        public void PurchaseSuccess(ResponseObjectHandler objHandler)
        {
            // for one time purchase, HitFromIndex is Purchase (should only be one of them
            for (int i = 0; i < objHandler.GetNumHits(); i++)
            {
                Purchase purchase = objHandler.GetHitFromIndex<Purchase>(i);
           
                if (purchase != null)
                {
                    RemoveProductDataFromRestore(purchase.productCode);
                    Product product = m_evrarioProducts.Find((item) => {
                        return item.code == purchase.productCode;
                    });
                    // if the product is final state then get rid of it after a successful purchase
                    MonoSingleton<InventoryItemManager>.Instance.RemoveProductSideEffectsFromPlayerInventory(product);                    
                }
                else // for subscription purchase, HitFromIndex[0] is SubscriptionRecord
                {
                    // Read from index 0 whatever i is, so the whole subscription record is handled
                    // whenever a hit is not a Purchase.
                    SubscriptionRecord record = objHandler.GetHitFromIndex<SubscriptionRecord>(0);
                    if (record != null && record.subscriptions != null && record.subscriptions.Length > 0)
                    {
                        foreach (SubscriptionRecord.Subscription subscription in record.subscriptions)
                        {
                            RemoveProductDataFromRestore(subscription.productCode);
                            Product product = m_evrarioProducts.Find((item) => {
                                return item.code == subscription.productCode;
                            });
                            // if the product is final state then get rid of it after a successful purchase
                            MonoSingleton<InventoryItemManager>.Instance.RemoveProductSideEffectsFromPlayerInventory(product);
                        }
                    }
                }
            }


            // Revenue reporting runs only in the live environment and only for a purchase started
            // here, using the store price and currency copied in OnFetchedAppStoreProducts.
            if (m_purchaseInProgress != null && Server.Instance.IsCurrentEnvironmentLive())
            {
                TenjinSetup.Instance.ProductPurchased(m_purchaseInProgress.price, m_purchaseInProgress.currencyCode, m_purchaseInProgress.name);
            }

            if (m_purchaseInProgress != null && Server.Instance.IsCurrentEnvironmentLive())
            {
                var parameters = new List<Dispatcher.Param>();
                parameters.Add(new Dispatcher.Param("cost_value", m_purchaseInProgress.price));
                parameters.Add(new Dispatcher.Param("cost_code", m_purchaseInProgress.currencyCode));
                parameters.Add(new Dispatcher.Param("name", m_purchaseInProgress.name));
                Dispatcher.SendEvent("appsflyer_product_purchased", parameters.ToArray());
            }
            
            // NONE here because a store purchase already reported SUCCESS from
            // OnAppStorePurchasedComplete; this only frees the slot so the next saved receipt can
            // be sent.
            FinishedPurchaseRoutine();
            MarketEvents.SendProductsFetchedEvent();
            Server.Instance.WriteOutCache(false);   // upon successful purchase save data
            TryToRestoreSavedRestores();
        }


        /// <summary>
        /// Called when the purchase server rejects a receipt. The code value must be a boxed int
        /// for the cast to succeed.
        /// </summary>
        public void PurchaseFail(Hashtable errorTable)
        {
            if (errorTable.ContainsKey("code"))
            {
                int code = (int)errorTable["code"];
                // 403 and 424 are treated as final: the saved receipt and its local side effects
                // are discarded, the caller gets ERROR and the next saved receipt is sent. Any
                // other code only frees the slot and keeps the receipt for a later retry.
                if (code == 403 || code == 424)
                {
                    // account validated against another
                    RemoveProductDataFromRestore(m_purchaseInProgress.code);
                    MonoSingleton<InventoryItemManager>.Instance.RemoveProductSideEffectsFromPlayerInventory(m_purchaseInProgress);
                    FinishedPurchaseRoutine(PurchaseResult.ERROR);
                    MarketEvents.SendProductsFetchedEvent();
                    TryToRestoreSavedRestores();
                }
                else
                {
                    FinishedPurchaseRoutine();
                }
                
            }
            // Sent on every failure so listeners refresh; for 403 and 424 this is a second event.
            MarketEvents.SendProductsFetchedEvent();
        }

        // evrario server callbacks
        public void GetProductsSuccess(ResponseObjectHandler objHandler)
        {
            // Products are rebuilt before categories; fresh and cached responses are handled the
            // same way.
            TryFetchProducts(objHandler);
            GetCategories(objHandler);
        }

        /// <summary>
        /// Rebuilds the category map keyed by objectID and skips null entries. objectIDs must be
        /// unique, since Dictionary.Add throws on a repeated key.
        /// </summary>
        private void GetCategories(ResponseObjectHandler objHandler)
        {
            List<ProductCategory> results = objHandler.GetHelperObjects<ProductCategory>();
            m_productCategories.Clear();
            for (int i = 0; i < results.Count; i++)
            {
                ProductCategory category = results[i];
                if (category != null)
                {
                    m_productCategories.Add(category.objectID, category);
                }
            }
        }

        public void GetProductsCacheSuccess(ResponseObjectHandler objHandler)
        {
            TryFetchProducts(objHandler);
            GetCategories(objHandler);
        }

        public void GetProductsFail()
        {
        }


        /// <summary>
        /// Store callback with product metadata. It copies localised price, currency and numeric
        /// price onto matching catalogue products and records those products as verified.
        /// </summary>
        public void OnFetchedAppStoreProducts(UnityEngine.Purchasing.ProductCollection appStoreProducts)
        {
            // Set by RestorePurchasesOnInitialised; the restore repeats each time the store
            // reports products, until a purchase completion clears the flag.
            if (SaveDataManager.GetBool("upgrade_restore_required", false))
            {
                RestorePurchases(null);
            }

            m_storeVerifiedProducts.Clear();
            for (int i = 0; i < appStoreProducts.all.Length; ++i)
            {
                UnityEngine.Purchasing.Product appStoreProduct = appStoreProducts.all[i];
                // Products the store cannot sell are neither priced nor verified, so
                // BuyIAPProductInternal will not start them.
                if (appStoreProduct.availableToPurchase)
                {
                    Product evrarioProduct = m_evrarioProducts.Find((item) =>
                    {
                        return item.code == appStoreProduct.definition.id;
                    });

                    // populate Evrario version of product with app store values
                    if (evrarioProduct != null)
                    {
                        evrarioProduct.localizedPrice = appStoreProduct.metadata.localizedPriceString;
                        evrarioProduct.currencyCode = appStoreProduct.metadata.isoCurrencyCode;
                        evrarioProduct.price = appStoreProduct.metadata.localizedPrice;
                        // A subscription the inventory shows as owned but with no store receipt is
                        // sent to the purchase server with its store-specific ID and no
                        // transaction or receipt, so the server can check its state again.
                        if (!appStoreProduct.hasReceipt && evrarioProduct.productType == "subscription")
                        {
                            if (MonoSingleton<InventoryItemManager>.Instance.HasInventory() && MonoSingleton<InventoryItemManager>.Instance.HasPurchasedProduct(evrarioProduct))
                            {
                                // if we have purchase this subscription before but don't have a receipt for it has it expired?
                                m_purchaseServer.PurchaseAppStoreSubscription(appStoreProduct.definition.storeSpecificId, null, null);
                            }
                        }
                        m_storeVerifiedProducts.Add(evrarioProduct);
                        // Remove then Add moves each verified product to the end of the catalogue
                        // in store order. Example: catalogue [A, B, C] with only B verified
                        // becomes [A, C, B], which changes the order of the shop lists.
                        m_evrarioProducts.Remove(evrarioProduct);
                        m_evrarioProducts.Add(evrarioProduct);
                    }
                }
            }

            MarketEvents.SendProductsFetchedEvent();
        }

        /// <summary>
        /// Sends at most one saved receipt per call: the first entry whose code is in the catalogue
        /// becomes the in-progress purchase and goes to the subscription or product endpoint. Later
        /// entries are sent when PurchaseSuccess or a 403/424 failure calls this again. Entries
        /// with no matching product are skipped and stay saved.
        /// </summary>
        private void TryToRestoreSavedRestores()
        {
            if (m_purchaseInProgress != null)
            {
                return;
            }

            if (m_productsToRestore == null || m_productsToRestore.products == null || m_productsToRestore.products.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < m_productsToRestore.products.Count; i++)
            {
                ProductData productData = m_productsToRestore.products[i];
                if (productData != null)
                {
                    Product correspondingProduct = m_evrarioProducts.Find((item) =>
                    {
                        return item.code == productData.productDefID;
                    });
                    if (correspondingProduct != null)
                    {
                        m_purchaseInProgress = correspondingProduct;
                        if (productData.subscription)
                        {
                            m_purchaseServer.PurchaseAppStoreSubscription(productData.productDefID, productData.transactionID, productData.receipt);
                        }
                        else
                        {
                            m_purchaseServer.PurchaseAppStoreProduct(productData.productDefID, productData.receipt, productData.restore, productData.localisedPrice, productData.currencyCode);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the first saved entry with this code, then deletes the PlayerPrefs key when
        /// the list is empty or rewrites the JSON; nothing is written when no entry matched. The
        /// break stops the loop from going on over the modified list.
        /// </summary>
        private void RemoveProductDataFromRestore(string code)
        {
            bool productDataFound = false;
            if (m_productsToRestore != null && m_productsToRestore.products != null && m_productsToRestore.products.Count > 0)
            {
                for (int i = 0; i < m_productsToRestore.products.Count; i++)
                {
                    ProductData productData = m_productsToRestore.products[i];
                    if (productData.productDefID == code)
                    {
                        productDataFound = true;
                        m_productsToRestore.products.Remove(productData);
                        break;
                    }
                }
            }
            if (productDataFound)
            {
                if (m_productsToRestore.products.Count == 0)
                {
                    PlayerPrefs.DeleteKey(RESTORE_PREFS_KEY);
                }
                else
                {
                    string productsJson = JsonUtility.ToJson(m_productsToRestore);
                    PlayerPrefs.SetString(RESTORE_PREFS_KEY, productsJson);
                }
            }
        }

        /// <summary>
        /// Applies the side effects of every saved receipt that matches a catalogue product, so
        /// items bought but not yet confirmed show in the inventory after a restart or refetch.
        /// </summary>
        private void AddAllRestoreDataToClientInventory()
        {
            if (m_productsToRestore == null || m_productsToRestore.products == null || m_productsToRestore.products.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < m_productsToRestore.products.Count; i++)
            {
                ProductData productData = m_productsToRestore.products[i];
                Product correspondingProduct = m_evrarioProducts.Find((item) =>
                {
                    return item.code == productData.productDefID;
                });
                if (correspondingProduct != null)
                {
                    MonoSingleton<InventoryItemManager>.Instance.AddProductSideEffectsToPlayerInventory(correspondingProduct);
                }
            }
        }
        
        // app store products have been purchased
        // update the server and client
        public void OnAppStorePurchasedComplete(UnityEngine.Purchasing.Product product)
        {
            // Any completed store transaction ends the repeated restore started by
            // RestorePurchasesOnInitialised.
            if (SaveDataManager.GetBool("upgrade_restore_required", false))
            {
                SaveDataManager.SetBool("upgrade_restore_required", false);
            }

            // update inventory
            Product evrarioProduct = m_evrarioProducts.Find((item) =>
            {
                return item.code == product.definition.id;
            });

            // this will sometimes get called multiple times from StoreKit
            if (evrarioProduct == null)
            {
                return;
            }

            // The item is granted locally before the server confirms; PurchaseSuccess or a 403/424
            // failure removes these side effects again.
            MonoSingleton<InventoryItemManager>.Instance.AddProductSideEffectsToPlayerInventory(evrarioProduct);
            if (m_productsToRestore == null)
            {
                m_productsToRestore = new RestoreProductsData();
            }

            ProductData newProductData = new ProductData();
            newProductData.productDefID = product.definition.id;
            newProductData.receipt = product.receipt;
            // True when no purchase was started here, as with a restore or a transaction the store
            // reports on its own; the same value is sent to the server below.
            newProductData.restore = m_purchaseInProgress == null;
            newProductData.localisedPrice = product.metadata.localizedPrice.ToString();
            newProductData.currencyCode = product.metadata.isoCurrencyCode;
            newProductData.subscription = product.definition.type == UnityEngine.Purchasing.ProductType.Subscription;
            newProductData.transactionID = product.transactionID;

            // Every completion appends an entry, so the same code can be saved more than once;
            // RemoveProductDataFromRestore removes one entry per confirmation.
            m_productsToRestore.products.Add(newProductData);

            // Saved before contacting the server so the receipt survives a restart or a failed
            // request and can be resent by TryToRestoreSavedRestores.
            string restoreData = JsonUtility.ToJson(m_productsToRestore);
            PlayerPrefs.SetString(RESTORE_PREFS_KEY, restoreData);

            // update server
            if (MonoSingleton<PlayerHandler>.Instance.HasAuthPlayer())
            {
                // With no authenticated player nothing is sent now; the saved entry goes out after
                // the next products fetch or new player.
                if (product.definition.type == UnityEngine.Purchasing.ProductType.Subscription)
                {
                    m_purchaseServer.PurchaseAppStoreSubscription(product.definition.id, product.transactionID, product.receipt);
                }
                else
                {
                    m_purchaseServer.PurchaseAppStoreProduct(product.definition.id, product.receipt, m_purchaseInProgress == null, product.metadata.localizedPrice.ToString(), product.metadata.isoCurrencyCode);
                }
            }

            // The callback gets SUCCESS with the in-progress product, which is null for a restore.
            // The callback and the in-progress slot stay set until the server result calls
            // FinishedPurchaseRoutine.
            if ( m_finishedCallback != null)
            {
                m_finishedCallback.Invoke(m_purchaseInProgress, PurchaseResult.SUCCESS);
            }
            MarketEvents.SendProductsFetchedEvent();
        }

       

        /// <summary>
        /// Reports ERROR and frees the slot; nothing was saved or granted for this attempt.
        /// </summary>
        public void OnAppStorePurchasedFailed()
        {
            FinishedPurchaseRoutine(PurchaseResult.ERROR);
        }


        /// <summary>
        /// JSON shape of the saved receipts stored under RESTORE_PREFS_KEY; the list starts empty
        /// so a new instance can be appended to directly.
        /// </summary>
        [Serializable]
        public class RestoreProductsData
        {
            public List<ProductData> products = new List<ProductData>();
        }

        /// <summary>
        /// One unconfirmed store transaction with everything needed to resend it: restore mirrors
        /// the flag sent to the server, localisedPrice holds the numeric price as text, and
        /// transactionID is sent only for subscriptions.
        /// </summary>
        [Serializable]
        public class ProductData
        {
            public string productDefID;
            public string receipt;
            public bool restore;
            public string localisedPrice;
            public string currencyCode;
            public bool subscription;
            public string transactionID;
        }

    }
}
