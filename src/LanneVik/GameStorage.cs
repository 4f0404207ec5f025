/*
 * Binds a storage document holding a free-form Hashtable payload and a storage key string; after
 * the base document's mappings, "stored_data" fills data and "storage_key" fills storageKey, so
 * the field and key names differ for data.
 */
using System.Collections;
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class GameStorage : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public Hashtable data;
		public string storageKey;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <Hashtable>(    "stored_data",        () => data);
			AddMapping <string>(   "storage_key", () => storageKey);
		}

		#endregion
	}
}
