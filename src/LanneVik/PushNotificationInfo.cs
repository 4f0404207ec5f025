/*
 * Binds a push notification document with a millisecond time, a title and a message.
 */
using System.Linq.Expressions;
using Evrario;
using UnityEngine;

namespace LanneVik
{
	[System.Serializable]
	public class PushNotificationInfo : Evrario.ServerObjectDocument
	{
		//###########################################
		#region Public Variables
		//###########################################

		public long         timeInMilliSeconds;
		public string       title;
		public string       message;

		#endregion

		//###########################################
		#region Public Methods
		//###########################################

		protected override void AddMappings ()
		{
			// This override does not chain to base.AddMappings, and the time key keeps the
			// camelCase spelling "timeInMilliSeconds" rather than snake_case.
			AddMapping <long>(    "timeInMilliSeconds",		() => timeInMilliSeconds);
			AddMapping <string>(    "title",		() => title);
			AddMapping <string>(    "message",		() => message);
		}

		#endregion
	}
}
