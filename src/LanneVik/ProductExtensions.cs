/*
 * Read-only helpers over a Product's costs and side-effect arrays: the cost and its currency come
 * only from the first cost entry, while the side-effect helpers walk every non-null entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanneVik
{
	public static class ProductExtensions
	{
		public static int GetCost ( this Product obj )
		{
			// -1 is returned when costs is null or empty; GetCostCurrency returns string.Empty in
			// the same case.
			int cost = -1;

			if ( obj.costs != null && obj.costs.Length > 0 )
			{
				cost = obj.costs [ 0 ].value;
			}

			return cost;
		}

		public static string GetCostCurrency ( this Product obj )
		{
			string currency = string.Empty;

			if ( obj.costs != null && obj.costs.Length > 0 )
			{
				currency = obj.costs [ 0 ].relatedCode;
			}

			return currency;
		}

		public static List <string> GetInventoryItemCodes ( this Product obj )
		{
			List <string> items = new List <string>();
			if ( obj.sideEffects != null )
			{
				for ( int i = 0; i < obj.sideEffects.Length; ++i )
				{
					Product.SideEffect sideEffect = obj.sideEffects [ i ];
					if ( sideEffect != null)
					{
                        items.Add( sideEffect.relatedCode );
					}
				}
			}
			return items;
		}

		public static int GetCurrencyQuantity ( this Product obj, string currencyCode )
		{
			// Sums every matching side effect. For example, effects ("gems", 50), ("coins", 10),
			// ("gems", 25) give 75 for "gems" and 0 for a code that none of them uses.
			int quantity = 0;
			if ( obj.sideEffects != null )
			{
				for ( int i = 0; i < obj.sideEffects.Length; ++i )
				{
					Product.SideEffect sideEffect = obj.sideEffects [ i ];
					if ( sideEffect != null && sideEffect.relatedCode == currencyCode)
					{
						quantity += sideEffect.quantity;
					}
				}
			}

			return quantity;
		}
	}
}
