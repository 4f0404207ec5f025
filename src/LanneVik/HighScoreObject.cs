/*
 * Binds a high-score document: after the base document's mappings, four snake_case string keys
 * fill the matching camelCase fields for the facebook, game and player ids and the code, and the
 * "score" key fills the integer score.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class HighScoreObject : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public string facebookId;
		public string playerId;
		public string gameId;
		public string code;
		public int score;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <string>(	"facebook_id",	() => facebookId);
			AddMapping <string>(	"game_id",	    () => gameId);
			AddMapping <string>(	"player_id",	() => playerId);
			AddMapping <string>(	"code",		    () => code);
			AddMapping <int>(	    "score",	    () => score);
		}

		#endregion
	}
}
