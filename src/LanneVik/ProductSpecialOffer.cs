/*
 * Binds a special offer document: the product it sells and the older product code, display text
 * and pricing descriptors, locations, a list of triggers, and limits on repeats and cooldowns.
 * AddMappings registers the base mappings and then one key per field. Each nested Trigger carries
 * a condition type string and a long value and maps only those two keys.
 */
using System.Linq.Expressions;

using Evrario;
using UnityEngine.Purchasing;

namespace LanneVik
{
	[System.Serializable]
	public class ProductSpecialOffer : Evrario.ServerObjectDocument
	{
		[System.Serializable]
		public class Trigger : Evrario.ServerObjectBase
		{
			/// <summary>
			/// Trigger is a ServerObjectBase, and its AddMappings does not chain to base; value is
			/// a long, so it can hold numbers beyond the int range.
			/// </summary>
			public string conditionType;
			public long value;

			protected override void AddMappings ()
			{
				AddMapping <string>(    "condition_type",            () => conditionType);
				AddMapping <long>(      "value",                     () => value);
			}
		}

		//###########################################
		#region Public Variables
		//###########################################

		public string productCode;
		public string oldProductCode;
		public string categoryID;
		public string imageURL;
		public string title;
		public string subtitle;
		public string body;
		public string currentPricingDescriptor;
		public string previousPricingDescriptor;
		public string[] locations;

		public Trigger[] triggers;
		/// <summary>
		/// repeatCount, cooldownSessions and cooldownBoots are ints while cooldownTimer is a long;
		/// each is 0 until its mapping fills it.
		/// </summary>
		public int repeatCount;
        public  long  cooldownTimer;
        public int cooldownSessions;
        public int cooldownBoots;
        #endregion

        //###########################################
        #region Public Methods
        //###########################################

        protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(	    "product_code",		    () => productCode);
			AddMapping <string>(	    "old_product_code", 	() => oldProductCode);
			AddMapping <string>(	    "category_id",		    () => categoryID);
			AddMapping <string>(	    "image_url",		    () => imageURL);
			AddMapping <string>(	    "title",		        () => title);
			AddMapping <string>(	    "subtitle",		        () => subtitle);
			AddMapping <string>(	    "body",		            () => body);
			AddMapping <string>(	    "current_pricing_descriptor",		() => currentPricingDescriptor);
			AddMapping <string>(	    "previous_pricing_descriptor",		() => previousPricingDescriptor);
			AddMapping <string[]>(	        "locations",		() => locations);
			AddMapping <Trigger[]>(	        "triggers",		    () => triggers);
			AddMapping <int>(               "repeat_count",		() => repeatCount);
            AddMapping <long>(
                "cooldown_timer",
                () => cooldownTimer);
            AddMapping <int>(
                "cooldown_sessions",
                () => cooldownSessions);
            AddMapping <int>(
                "cooldown_boots",
                () => cooldownBoots);
        }

        #endregion
    }
}
