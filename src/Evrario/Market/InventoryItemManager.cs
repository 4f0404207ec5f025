namespace Evrario.Market
{
    using System.Collections.Generic;
    using UnityEngine;
    using FenvaDex;
    using LanneVik;
    using Evrario.Utils;
    using Core.Events;
    using Core.Utils;

    /// <summary>
    /// Inventory item manager.
    /// 
    /// Takes care of server requests for Inventory, and puts this game's Inventory into cache, etc.
    /// </summary>
    public class InventoryItemManager : MonoSingleton<InventoryItemManager>, InventoryServer.IDelegate
    {
        #region Private Variables

        /// <summary>
        /// Nine minutes, in milliseconds.
        /// </summary>
        private const int INVENTORY_REQUEST_CACHE_TIME = 540000;
        private InventoryServer m_inventoryServer;
        private List<InventoryItem> m_inventoryItems;
        private Dictionary<string, InventoryItem> m_inventoryItemsByCode;
        private Dictionary<string, InventoryGroup> m_inventoryGroups;
        private Dictionary<string, InventoryCategory> m_inventoryCategories;
        private List<ItemRarity> m_itemRarities;
        private InventoryItems m_inventoryItemControl;

        // EvrarioPlay's request object holder
        private ResponseObjectHandler m_responseObjectHandler;

        // Non-Consumable client-side list
        private HashSet<string> m_clientNonConsumablePurchases = new HashSet<string>();

        #endregion

        #region Implementation

        /// <summary>
        /// Init this singleton's entity.
        /// </summary>
        protected override void Init()
        {
            //Construct server object
            m_inventoryServer = new InventoryServer(this);

            //Fetch the game's inventory items
            m_inventoryServer.GetInventoryItems(0);

            //Fetch the player's Inventory
            m_inventoryServer.GetInventory(0);

            //When initial new player registers
            EvrarioEvents.NewPlayer += HandleNewPlayer;

            //When player swaps account while online
            EvrarioEvents.PlayerSwappedAccount += HandleSwappedAccount;
        }

        /// <summary>
        /// Sets the inventory item control override.
        /// </summary>
        /// <param name="items">Items.</param>
        public void SetInventoryItemControlOverride(InventoryItems items)
        {
            // A null argument is ignored, so an override once set cannot be cleared through this
            // method.
            if (items != null)
            {
                m_inventoryItemControl = items;
            }
        }

        public InventoryItems GetInventoryItemControl()
        {
            return m_inventoryItemControl;
        }

        /// <summary>
        /// Determines if this manager has the player's inventory in scope.
        /// </summary>
        /// <returns><c>true</c>, if the inventory is available, <c>false</c> otherwise.</returns>
        public bool HasInventory()
        {
            // True once either the live or the cached inventory response has arrived, even if it
            // holds no items.
            return m_responseObjectHandler != null;
        }

        /// <summary>
        /// Handles the new player registration event.
        /// </summary>
        /// <param name="player">Player.</param>
        private void HandleNewPlayer(Player player)
        {
            //Might be a new game--but it's a good practice to request these two lists on start up, nonetheless.

            m_inventoryServer.GetInventoryItems(0);

            // Requested after the item catalogue, but the responses may arrive in any order.
            m_inventoryServer.GetInventory(0);
        }

        /// <summary>
        /// Handles the event when a player has swapped accounts. Since inventory items are associated with individual accounts,
        /// retrieves the items from the new player account.
        /// </summary>
        /// <param name="player">Player.</param>
        private void HandleSwappedAccount(Player player)
        {
            //Request inventory for the new player
            m_inventoryServer.GetInventoryItems(0);

            //Fetch the player's new Inventory
            m_inventoryServer.GetInventory(0);
        }

        /// <summary>
        /// Gets the inventory object from the response handler cache.
        /// </summary>
        /// <returns>The inventory object from cache.</returns>
        private Inventory GetInventoryObjectFromCache()
        {
            Inventory inv = null;

            if (m_responseObjectHandler != null)
            {
                // Index 0 is tried first, with the helper object as fallback, the same lookup
                // order as the bank cache.
                inv = m_responseObjectHandler.GetHitFromIndex<Inventory>(0);

                if (inv == null)
                {
                    inv = m_responseObjectHandler.GetHelperObject<Inventory>();
                }
            }

            return inv;
        }

        /// <summary>
        /// Determines if this player has purchased a product.
        /// </summary>
        /// <returns><c>true</c>, if the player purchased the product, <c>false</c> otherwise.</returns>
        /// <param name="product">Product.</param>
        public bool HasPurchasedProduct(Product product)
        {
            if (product != null) 
            {
                List<string> invCodes = product.GetInventoryItemCodes();

                // A product with no inventory item codes is reported as not purchased.
                if (invCodes != null && invCodes.Count > 0) 
                {
                    Inventory inventoryObject = GetInventoryObjectFromCache();

                    //For each inventory item in this product, check to see if player has it
                    foreach (string invCode in invCodes) 
                    {
                        // Because we don't know if the cached inventory is up to date, We need
                        // to check to make sure that we've actually uploaded this item to the
                        // server.  Otherwise, they still haven't bought it.
                        if (inventoryObject == null || inventoryObject.GetInventoryItemBalance(invCode) == 0) 
                        {
                            // An item counts as owned if any one of the sources has it: the server
                            // inventory, non-zero mutation history, or the client-side
                            // non-consumable set. All codes must pass for the product to count as
                            // purchased.
                            if (MutationHistoryManager.Instance.GetInventoryItemBalance(invCode) == 0 &&
                                !m_clientNonConsumablePurchases.Contains(invCode)) 
                            {
                                // One missing item is enough to make the whole product count as
                                // not purchased.
                                return false;
                            }
                        }
                    }

                    //If we've gotten this far, this means that the player must have all these inventory items
                    return true;
                }
            }

            //Something is wrong with this product or the way it's requested
            return false;
        }

        /// <summary>
        /// Applies the same three-source ownership test as HasPurchasedProduct, for a single item.
        /// </summary>
        public bool GetPlayerOwnsInventoryItem(InventoryItem invItem)
        {
            if (invItem != null)
            {
                Inventory inventoryObject = GetInventoryObjectFromCache();

                // Because we don't know if the cached inventory is up to date, We need
                // to check to make sure that we've actually uploaded this item to the
                // server.  Otherwise, they still haven't bought it.
                if (inventoryObject == null || inventoryObject.GetInventoryItemBalance(invItem.code) == 0)
                {
                    // A non-zero balance, including a negative one, counts as owned here.
                    if (MutationHistoryManager.Instance.GetInventoryItemBalance(invItem.code) == 0 &&
                        !m_clientNonConsumablePurchases.Contains(invItem.code))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        public List<InventoryItem> GetInventoryItemsByCategory(string categoryCode)
        {
            List<InventoryItem> items = new List<InventoryItem>();

            // m_inventoryCategories is only null-safe because it is built in the same call that
            // sets m_inventoryItems.
            if (m_inventoryItems != null && m_inventoryCategories.ContainsKey(categoryCode))
            {
                InventoryCategory category = m_inventoryCategories[categoryCode];

                foreach (InventoryItem inventoryItemObject in m_inventoryItems)
                {
                    // Items are matched to the category by objectID, while the lookup key is the
                    // category code.
                    if (inventoryItemObject.categoryID == category.objectID)
                    {
                        items.Add(inventoryItemObject);
                    }
                }

                return items;
            }
            else
            {
                return items;
            }
        }

        public List<InventoryItem> GetInventoryItemsByRarity(string rarity)
        {
            List<InventoryItem> items = new List<InventoryItem>();

            if (m_inventoryItems != null)
            {
                ItemRarity rarityObj = null;

                //We gather the ItemRarity object, by rarity (ex. 'COLLECTOR')
                foreach (ItemRarity itemRarity in m_itemRarities)
                {
                    // With no break, if several rarities share a code the last match wins.
                    if (itemRarity.code == rarity)
                    {
                        rarityObj = itemRarity;
                    }
                }

                //Unknown rarity, no items match
                if (rarityObj == null)
                {
                    return items;
                }

                //We then get the items that match this rarity
                foreach (InventoryItem inventoryItemObject in m_inventoryItems)
                {
                    if (inventoryItemObject.itemRarityID == rarityObj.objectID)
                    {
                        items.Add(inventoryItemObject);
                    }
                }

                return items;
            }
            else
            {
                return items;
            }
        }

        /// <summary>
        /// Returns string.Empty when no category matches. If several categories share the objectID,
        /// the last one wins. This throws if called before the item catalogue has loaded.
        /// </summary>
        public string GetCategoryCode(string categoryID)
        {
            string code = string.Empty;

            foreach(KeyValuePair<string, InventoryCategory> entry in m_inventoryCategories)
            {
                InventoryCategory category = entry.Value;
                if (category.objectID == categoryID)
                {
                    code = category.code;
                }
            }

            return code;
        }

        public InventoryItem GetInventoryItemWithClientID(string clientID)
        {
            if (m_inventoryItems != null)
            {
                foreach (InventoryItem invItem in m_inventoryItems)
                {
                    // Returns the first match in catalogue order.
                    if (invItem.clientID == clientID)
                    {
                        return invItem;
                    }
                }
            }

            return null;
        }

        public int GetPlayerInventoryQuantityOfInventoryItem(InventoryItem invItem)
        {
            int result = 0;

            // A null invItem throws when its code is read.
            Inventory inventoryObject = GetInventoryObjectFromCache();
            //If this player has one or more of these, we pull out the key
            if (inventoryObject != null && inventoryObject.balances.ContainsKey(invItem.code))
            {
                result = inventoryObject.balances[invItem.code];
            }

            // Unlike GetCurrencyBalance this is not clamped, so a negative local mutation can make
            // the result negative.
            return result + MutationHistoryManager.Instance.GetInventoryMutation(invItem.code);
        }

        /// <summary>
        /// Gets the product from which this inventory item is purchased. This is used to go back through
        /// the product entity and name the product that purchases this inventory item, and thus,
        /// to find that product in the shop's cache.
        /// </summary>
        /// <returns>The product from inventory item.</returns>
        /// <param name="invItem">Inv item.</param>
        /// <param name="showInShop">If set to <c>true</c>, we're requesting the product that is in the shop.</param>
        public Product GetProductFromInventoryItem(InventoryItem invItem, bool showInShop)
        {
            // A null purchaseRules array throws in the foreach.
            foreach (PurchaseRule rule in invItem.purchaseRules)
            {
                //We pulled out the product code, and to get the product which purchases this
                //  object, we do product manager's get product from product code.
                Product product = ProductManager.Instance.GetProductFromProductCode(rule.productCode);

                // Returns the first rule's product whose showInShop flag equals the one requested;
                // other matching products are ignored.
                if (product != null && product.showInShop == showInShop)
                {
                    return product;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the inventory item in the Item Manager, per its code.
        /// </summary>
        /// <returns>The inventory item.</returns>
        /// <param name="code">Code.</param>
        public InventoryItem GetInventoryItem(string code)
        {
            // Returns null both before the catalogue loads and for unknown codes.
            if (m_inventoryItemsByCode != null && m_inventoryItemsByCode.ContainsKey(code))
            {
                return m_inventoryItemsByCode[code];
            }

            return null;
        }

        public ItemRarity GetInventoryItemRarietyWithClientID(string clientID)
        {
            if (m_inventoryItems != null)
            {
                foreach (InventoryItem invItem in m_inventoryItems)
                {
                    if (invItem.clientID == clientID)
                    {
                        // Only the first item with this clientID is checked for its rarity; if
                        // that item's rarity is not found, the search continues with later items.
                        foreach (ItemRarity invRariety in m_itemRarities)
                        {
                            if (invItem.itemRarityID == invRariety.objectID)
                            {
                                return invRariety;
                            }
                        }
                    }
                }
            }

            return null;
        }

        public ItemRarity GetInventoryItemRarietyWithID(string id)
        {
            if (m_itemRarities != null)
            {
                foreach (ItemRarity invRariety in m_itemRarities)
                {
                    if (invRariety.objectID == id)
                    {
                        return invRariety;
                    }
                }
            }

            return null;
        }

        public InventoryGroup GetInventoryItemGroupWithGroupID(string groupID)
        {
            // A linear scan over a dictionary keyed by objectID; it throws if called before the
            // catalogue loads.
            foreach (KeyValuePair<string, InventoryGroup> entry in m_inventoryGroups)
            {
                if (groupID == entry.Key)
                {
                    return entry.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the live list, not a copy, and returns null before the catalogue loads.
        /// </summary>
        public List<InventoryItem> GetInventoryItems()
        {
            return m_inventoryItems;
        }

        /// <summary>
        /// Purchases the InventoryItems to our Inventory on the server side.
        /// 
        /// Note: This is NOT the acknowledgement of purchases from markets in IAP.
        /// Those purchases are managed in Stores with the delegated methodology
        /// to acknowledge results.
        /// 
        /// This is when a player is buying a product from the game's store.
        /// Thus, we add the product's inventory item(s) as mutations to history
        /// reflecting this transaction--to make sure the prediction model
        /// (client) stays accurate.
        /// </summary>
        /// <param name="product">Object.</param>
        public void PurchaseInventoryItemsFromProduct(Product product)
        {
            //Make sure we have side effects of this product--its inv items
            if (product.sideEffects != null) 
            {
                // A null product throws on the sideEffects access.
                for (int i = 0; i < product.sideEffects.Length; i++)
                {
                    Product.SideEffect sideEffect = product.sideEffects[i];

                    if (sideEffect != null)
                    {
                        //Add this mutation to history
                        //Note that we're passing the "relatedCode", which is side
                        //effect's property that equals invItem.code
                        MutationHistoryManager.Instance.DoInventoryTransaction(
                            sideEffect.relatedCode,
                            sideEffect.quantity
                        );
                    }
                }
            }
        }

        /// <summary>
        /// If we have a product that is not consumable, we want to keep track of it in inventory.
        /// This is a helper method to accomplish that for us.
        /// </summary>
        public void AddProductSideEffectsToPlayerInventory(Product product)
        {
            // Consumable products are never recorded here, so their ownership relies on the server
            // inventory and mutation history only.
            if (product == null || product.sideEffects == null || product.consumable)
            {
                return;
            }

            for (int i = 0; i < product.sideEffects.Length; i++)
            {
                Product.SideEffect sideEffect = product.sideEffects[i];

                // HashSet.Add already ignores duplicates; the Contains check does not change the
                // result.
                if (sideEffect != null && !m_clientNonConsumablePurchases.Contains(sideEffect.relatedCode))
                {
                    m_clientNonConsumablePurchases.Add(sideEffect.relatedCode);
                }
            }
        }

        /// <summary>
        /// Removes the product side effects from player inventory. Only used for endpoints that use the customer service endpoint.
        /// </summary>
        /// <param name="product">Product.</param>
        public void RemoveProductSideEffectsFromPlayerInventory(Product product)
        {
            if (product == null || product.sideEffects == null || product.consumable)
            {
                return;
            }

            for (int i = 0; i < product.sideEffects.Length; i++)
            {
                Product.SideEffect sideEffect = product.sideEffects[i];

                // Removes only the client-side record; mutation history and the server inventory
                // are left untouched.
                if (sideEffect != null && m_clientNonConsumablePurchases.Contains(sideEffect.relatedCode))
                {
                    m_clientNonConsumablePurchases.Remove(sideEffect.relatedCode);
                }
            }
        }

        #endregion

        #region Delegate methods

        /// <summary>
        /// Success getting player's inventory.
        /// </summary>
        public void InventorySuccess(ResponseObjectHandler responseObjectHandler)
        {
            //Set the response object handler to be of use for getting this player's inventory
            m_responseObjectHandler = responseObjectHandler;

            //Send "InventoryFetched" event
            InventoryEvents.SendInventoryFetchedEvent(false);
        }

        public void InventoryCacheSuccess(ResponseObjectHandler responseObjectHandler) 
        {
            // Sends true to mark the data as cached, as opposed to the false sent for a live
            // response.
            m_responseObjectHandler = responseObjectHandler;

            InventoryEvents.SendInventoryFetchedEvent(true);
        }

        /// <summary>
        /// Failure getting player's inventory.
        /// </summary>
        public void FailedInventory()
        {
            
        }

        /// <summary>
        /// Success getting all of game's inventory items.
        /// </summary>
        /// <param name="inventoryitems">List of inventory items</param>
        public void SetInventoryItems(List<InventoryItem> inventoryitems, List<InventoryGroup> inventoryGroups, List<InventoryCategory> inventoryCategories, List<ItemRarity> itemRarities)
        {
            //Construct inventory items list
            m_inventoryItems = new List<InventoryItem>();
            // Both collections are rebuilt from scratch on each call, so items missing from the
            // new catalogue are dropped.
            m_inventoryItemsByCode = new Dictionary<string, InventoryItem>();
            for (int i = 0; i < inventoryitems.Count; i++)
            {
                InventoryItem inventoryItemObject = inventoryitems[i];

                if (inventoryItemObject != null)
                {
                    m_inventoryItems.Add(inventoryItemObject);
                    // Dictionary.Add throws on a duplicate code, leaving the catalogue half built
                    // and the fetched event unsent.
                    m_inventoryItemsByCode.Add(inventoryItemObject.code, inventoryItemObject);
                }
            }

            //Construct inventory group list
            m_inventoryGroups = new Dictionary<string, InventoryGroup>();
            for (int j = 0; j < inventoryGroups.Count; j++)
            {
                InventoryGroup inventoryGroupObject = inventoryGroups[j];
                
                if (inventoryGroupObject != null)
                {
                    // Groups are keyed by objectID, whereas categories are keyed by code.
                    m_inventoryGroups.Add(inventoryGroupObject.objectID, inventoryGroupObject);
                }
            }

            //Construct inventory category list
            m_inventoryCategories = new Dictionary<string, InventoryCategory>();
            for (int c = 0; c < inventoryCategories.Count; c++)
            {
                InventoryCategory inventoryCategoryObject = inventoryCategories[c];

                if (inventoryCategoryObject != null)
                {
                    // Categories are keyed by code, which is what GetInventoryItemsByCategory
                    // looks up.
                    m_inventoryCategories.Add(inventoryCategoryObject.code, inventoryCategoryObject);
                }
            }

            //Construct item rarities list
            m_itemRarities = itemRarities;

            //Send "InventoryItemsFetched" event
            EvrarioEvents.SendInventoryItemsFetchedEvent();
        }

        /// <summary>
        /// Failure to get all of game's inventory items.
        /// </summary>
        public void FailedInventoryItems()
        {
            
        }

        #endregion
    }
}
