/*
 * Binds a document holding an ordered array of level IDs, read from "ordered_level_ids" after the
 * base document's mappings; this array is the only field the class adds.
 */
using System.Linq.Expressions;

using Evrario;

using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class LevelOrder : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public string[] orderedLevelIDs;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string[]>( "ordered_level_ids",	() => orderedLevelIDs);
		}

		#endregion
	}
}
