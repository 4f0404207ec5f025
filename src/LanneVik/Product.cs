using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	/// <summary>
	/// Product document. A product costs its first Cost (in a currency) and gives its SideEffects
	/// (inventory items or currencies, by related code). Store products (requiresStoreReceipt) are
	/// bought through the app store; price, currencyCode and localizedPrice are then filled from it.
	/// </summary>
	[System.Serializable]
	public class Product : Evrario.ServerObjectDocument
	{
		/// <summary>
		/// One cost: value in the currency named by relatedCode.
		/// </summary>
		[System.Serializable]
		public class Cost : Evrario.ServerObjectBase
		{
			public string relatedCode;
			public int value;

			protected override void AddMappings ()
			{
				AddMapping <string>(    "related_code",     () => relatedCode);
				AddMapping <int>(       "value",            () => value);
			}
		}

		/// <summary>
		/// What the product gives: quantity of the inventory item or currency named by relatedCode.
		/// </summary>
		[System.Serializable]
		public class SideEffect : Evrario.ServerObjectBase
		{
			public string relatedCode;
			public int quantity;

			protected override void AddMappings ()
			{
				AddMapping <string>(    "related_code",     () => relatedCode);
				AddMapping <int>(       "quantity",         () => quantity);
			}
		}

		//###########################################
		#region Public Variables
		//###########################################

		public string name;
		public string code;
		public string clientID;
		public string category;
		public string productType;
		public bool consumable;
		public bool requiresStoreReceipt;
		public bool showInShop;
		public bool active;
		public Cost[] costs;
		public SideEffect[] sideEffects;

		// Filled from the app store once it knows the product
		public string localizedPrice;
		public string currencyCode;
		public decimal price;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(        "name",                     () => name);
			AddMapping <string>(        "code",                     () => code);
			AddMapping <string>(        "client_id",                () => clientID);
			AddMapping <string>(        "product_category_id",      () => category);
			AddMapping <string>(        "product_type",             () => productType);
			AddMapping <bool>(          "consumable",               () => consumable);
			AddMapping <bool>(          "requires_store_receipt",   () => requiresStoreReceipt);
			AddMapping <bool>(          "show_in_shop",             () => showInShop);
			AddMapping <bool>(          "active",                   () => active);
			AddMapping <Cost[]>(        "costs",                    () => costs);
			AddMapping <SideEffect[]>(  "side_effects",             () => sideEffects);
		}

		/// <summary>
		/// Logs the product's main values after the given prefix.
		/// </summary>
		public void Print (string prefix)
		{
			Debug.Log(prefix + "name: " + name + ", client id: " + clientID + ", type: " + productType +
				", store: " + requiresStoreReceipt + ", consumable: " + consumable +
				", cost: " + this.GetCost() + " " + this.GetCostCurrency());
		}

		#endregion
	}
}
