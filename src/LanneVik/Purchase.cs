/*
 * Binds a purchase document whose only added field is the product code, read from "product_code"
 * after the base document's own mappings.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class Purchase : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public string      productCode;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(    "product_code",		    () => productCode);
		}

		#endregion
	}
}
