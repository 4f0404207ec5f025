/*
 * Binds one purchase rule: a product code with an int multiplier and an int quantity;
 * InventoryItem holds an array of these.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class PurchaseRule : Evrario.ServerObjectDocument
	{
		public string productCode;
		public int multiplier;
        public int quantity; 

        /// <summary>
        /// This override does not call base.AddMappings, so only these three keys are registered
        /// here.
        /// </summary>
        protected override void AddMappings ()
		{
			AddMapping <string>(    "product_code",		() => productCode);
			AddMapping <int>(       "multiplier",		    () => multiplier);
			AddMapping <int>(       "quantity",		    () => quantity);
		}
	}
}
