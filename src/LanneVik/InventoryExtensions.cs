/*
 * Reads how many units of an item an Inventory holds by looking up the item's code in the
 * inventory's balances dictionary.
 */
using Evrario;
using Evrario.Data;
using UnityEngine;
using System.Linq.Expressions;

namespace LanneVik
{
    public static class InventoryExtensions
    {
        public static int GetInventoryItemBalance (this Inventory obj, string code)
        {
            int itemBalance = 0;
            // A null dictionary or an unknown code gives 0 instead of an exception.
            if (obj.balances != null && obj.balances.ContainsKey (code)) {
                itemBalance = obj.balances [code];
            }

            return itemBalance;
        }
    }
}
