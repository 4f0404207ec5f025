using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	/// <summary>
	/// The server's answer to a subscription purchase: the player's subscriptions by product code.
	/// </summary>
	[System.Serializable]
	public class SubscriptionRecord : Evrario.ServerObjectDocument
	{
		/// <summary>
		/// One subscription of the player, by product code.
		/// </summary>
		[System.Serializable]
		public class Subscription : Evrario.ServerObjectBase
		{
			public string productCode;

			protected override void AddMappings ()
			{
				AddMapping <string>(    "product_code",     () => productCode);
			}
		}

		//###########################################
		#region Public Variables
		//###########################################

		public Subscription[] subscriptions;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			base.AddMappings();

			AddMapping <Subscription[]>(    "subscriptions",    () => subscriptions);
		}

		#endregion
	}
}
