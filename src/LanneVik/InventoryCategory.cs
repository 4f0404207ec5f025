/*
 * Binds an inventory category document that carries only a display name and a code, each read from
 * the server key of the same name once the base document's own mappings are registered.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class InventoryCategory : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public string name;
		public string code;
		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(	"name",		    () => name);
			AddMapping <string>(	"code",		    () => code);
		}

		#endregion

	}

}
