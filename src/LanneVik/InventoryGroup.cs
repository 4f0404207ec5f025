/*
 * Binds an inventory group document: after the base document's mappings, name, description, code
 * and the consumable flag are filled from keys of the same name, while imageURL is read from
 * "image_url".
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class InventoryGroup : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public string name;
		public string description;
        public bool consumable;
        public string code;
        public string imageURL;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(	"name",		        () => name);
			AddMapping <string>(    "description",      () => description);
            // consumable is the only field here that is not a string and is bound as a bool.
            AddMapping <bool>(      "consumable",       () => consumable);
            AddMapping <string>(	"code",		        () => code);
            AddMapping <string>(	"image_url",	    () => imageURL);
		}

		#endregion
	}
}
