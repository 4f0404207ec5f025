/*
 * Binds an inventory item document that links to other documents through id strings, next to its
 * text, image, code, client id, maximum quantity, rarity id and an array of PurchaseRule objects.
 * AddMappings registers the base mappings and then one key per field.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class InventoryItem : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public string name;
		public string description;
		public bool consumable;
		public string categoryID;
		public string groupId;
		public string imageURL;
        public string code;
        public string clientID;

        public int maxQuantity;

        public PurchaseRule[] purchaseRules;

    public string itemRarityID;
		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(	    "name",		              () => name);
			AddMapping <string>(	    "description",		      () => description);
			AddMapping <bool>(	        "consumable",	         () => consumable);
            AddMapping <string>(	    "client_id",	          () => clientID);
            // Two keys differ from the field names: categoryID is read from "item_category_id" and
            // groupId from "inventory_group_id". The key string and the field are separate
            // arguments, so renaming a field leaves its server key unchanged.
            AddMapping <string>(	    "item_category_id",	      () => categoryID);
			AddMapping <string>(	    "inventory_group_id",	  () => groupId);
			AddMapping <string>(	    "image_url",	          () => imageURL);
            AddMapping <string>(	    "code",		              () => code);
            AddMapping <PurchaseRule[]>("purchase_rules",         () => purchaseRules);

            AddMapping <int>(	        "max_quantity",	          () => maxQuantity);
      AddMapping <string>(	    "item_rarity_id",	          () => itemRarityID);
		}

		#endregion
	}
}
