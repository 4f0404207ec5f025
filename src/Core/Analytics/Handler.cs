using System.Collections.Generic;

namespace Core.Analytics
{
	/// <summary>
	/// Holds the analytics providers: Initialize starts their sessions, FlushSession hands their
	/// pending data on, as the app goes to the background.
	/// </summary>
	public static class Handler
	{
		#region private fields

		private static List<Provider> s_providers = new List<Provider>();
		#endregion

		public static void Initialize(string playerId)
		{
			// A second Initialize (a new boot in the same process) starts from a fresh list.
			s_providers.Clear();
			s_providers.Add(new TenjinProvider());

			foreach (Provider provider in s_providers)
			{
				provider.StartSession();
			}
		}

		public static void FlushSession()
		{
			foreach (Provider provider in s_providers)
			{
				provider.FlushSession();
			}
		}
	}
}
