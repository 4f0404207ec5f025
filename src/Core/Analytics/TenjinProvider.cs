/*
 * Plugs into the analytics Provider base, but every shown override, from StartSession through the
 * timed-event hooks, has an empty body, so sessions and events routed here record nothing.
 */
using System.Collections;
using Core.Utils;

namespace Core.Analytics
{
	public class TenjinProvider : Provider
	{
		#region Main Functionality

		public override void StartSession()
		{
		}

		public override void FlushSession()
		{

		}
		#endregion


		#region Event Logging
		
		protected override void LogAdEventInternal(string eventName)
		{
		}
		/// <summary>
		/// The parameters table is neither read nor kept.
		/// </summary>
		protected override void LogEventInternal(string eventName, Hashtable parameters)
		{
		}
		protected override void LogErrorEventInternal(string eventName, string errorDescription)
		{
		}
		
		protected override void StartTimedEventInternal(string eventName, Hashtable parameters)
		{}
		
		protected override void StopTimedEventInternal(string eventName)
		{}
		
		#endregion

	}

}
