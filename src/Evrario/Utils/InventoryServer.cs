/*
 * Each method builds a GET Request marked for disk caching and queues it on the Server singleton,
 * passing its cacheTime through. The catalogue handler turns the hits into InventoryItems. It
 * takes groups, categories and rarities from the answer's helper objects and passes all four lists
 * to the delegate in one SetInventoryItems call, for fresh and cached answers alike. The player's
 * inventory answer goes to the delegate raw, with fresh and cached answers kept apart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using Evrario;
using LanneVik;

namespace Evrario.Utils
{
    /// <summary>
    /// Inventory requests: the game's inventory item catalogue (items with their groups, categories
    /// and rarities) and the player's inventory. Answers go to the delegate.
    /// </summary>
    public class InventoryServer
    {
        public interface IDelegate
        {
            void InventorySuccess(ResponseObjectHandler responseObjectHandler);
            void InventoryCacheSuccess(ResponseObjectHandler responseObjectHandler);
            void FailedInventory();
            void SetInventoryItems(List<InventoryItem> inventoryitems, List<InventoryGroup> inventoryGroups, List<InventoryCategory> inventoryCategories, List<ItemRarity> itemRarities);
            void FailedInventoryItems();
        }

        /// <summary>
        /// Must not be null: every handler calls it without a check.
        /// </summary>
        private IDelegate m_delegate;

        public InventoryServer(IDelegate inventoryDelegate)
        {
            m_delegate = inventoryDelegate;
        }

        /// <summary>
        /// Requests the game's inventory items; a kept answer younger than cacheTime (ms) is used instead.
        /// </summary>
        public void GetInventoryItems(int cacheTime)
        {
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "inventory-items",
                cacheToDisk = true
            };

            // The same handler serves fresh and cached catalogue answers, so SetInventoryItems
            // cannot tell which one it got.
            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandleInventoryItemsError, HandleInventoryItems, HandleInventoryItems, cacheTime);
        }

        /// <summary>
        /// Requests the player's inventory; a kept answer younger than cacheTime (ms) is used instead.
        /// </summary>
        public void GetInventory(int cacheTime)
        {
            Request requestObject = new Request()
            {
                method = "GET",
                endpoint = "inventory",
                cacheToDisk = true
            };

            MonoSingleton<Server>.Instance.QueueRequest(requestObject, string.Empty, HandleInventoryError, HandleInventorySuccess, HandleInventoryCache, cacheTime);
        }

        private void HandleInventoryItems(ResponseObjectHandler responseObjectHandler)
        {
            List<InventoryItem> items = new List<InventoryItem>();

            int numHits = responseObjectHandler.GetNumHits();
            // Hits for which GetHitFromIndex gives null are skipped, so items can be shorter than
            // GetNumHits and is empty, never null, when nothing matches.
            for (int i = 0; i < numHits; i++)
            {
                InventoryItem item = responseObjectHandler.GetHitFromIndex<InventoryItem>(i);
                if (item != null)
                {
                    items.Add(item);
                }
            }

            // The helper lists are passed exactly as GetHelperObjects returns them, without the
            // null filtering applied to items.
            m_delegate.SetInventoryItems(items,
                responseObjectHandler.GetHelperObjects<InventoryGroup>(),
                responseObjectHandler.GetHelperObjects<InventoryCategory>(),
                responseObjectHandler.GetHelperObjects<ItemRarity>());
        }

        /// <summary>
        /// The error table is dropped; the delegate is told only that the catalogue failed.
        /// </summary>
        private void HandleInventoryItemsError(Hashtable error)
        {
            m_delegate.FailedInventoryItems();
        }

        private void HandleInventorySuccess(ResponseObjectHandler responseObjectHandler)
        {
            m_delegate.InventorySuccess(responseObjectHandler);
        }

        private void HandleInventoryCache(ResponseObjectHandler responseObjectHandler)
        {
            m_delegate.InventoryCacheSuccess(responseObjectHandler);
        }

        private void HandleInventoryError(Hashtable error)
        {
            m_delegate.FailedInventory();
        }
    }
}
