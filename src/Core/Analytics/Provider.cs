using System.Collections;

namespace Core.Analytics
{
	/// <summary>
	/// One analytics service the Handler reports sessions to. Each service overrides the session
	/// hooks and the internal logging calls.
	/// </summary>
	public abstract class Provider
	{
		#region Main Functionality

		public abstract void StartSession();

		public abstract void FlushSession();
		#endregion


		#region Event Logging

		protected abstract void LogAdEventInternal(string eventName);

		protected abstract void LogEventInternal(string eventName, Hashtable parameters);

		protected abstract void LogErrorEventInternal(string eventName, string errorDescription);

		protected abstract void StartTimedEventInternal(string eventName, Hashtable parameters);

		protected abstract void StopTimedEventInternal(string eventName);

		#endregion
	}
}
