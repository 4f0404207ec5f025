/*
 * Binds a player's inventory document: after the base document's mappings, "balances" fills a
 * string-to-int dictionary and "player_id" fills playerID.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class Inventory : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public string playerID;
		public Dictionary <string, int> balances;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			// A code with no entry in balances makes the Dictionary indexer throw
			// KeyNotFoundException, so reads should use TryGetValue or ContainsKey.
			AddMapping <Dictionary <string, int>>(	"balances",		        () => balances);
			AddMapping <string>(	                "player_id",	    () => playerID);
		}

		#endregion
	}
}
