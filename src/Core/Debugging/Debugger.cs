using System;
using System.Collections.Generic;

namespace Core.Debugging
{
	/// <summary>
	/// Log front end: each line names its system (LogID) and goes to the engine log when that
	/// system is enabled.
	/// </summary>
	public static class Debugger
	{
		public enum Severity
		{
			MESSAGE
		}

		/// <summary>
		/// The systems the scripts log under; each name is one of SharedSystems.Systems, which Init
		/// is handed.
		/// </summary>
		public enum LogID
		{
			NOTIFICATIONS,
		}

		#region private fields
		private static HashSet<string> s_enabledSystems;
		#endregion

		/// <summary>
		/// enabledSystems lists the system names that log (null: every system logs).
		/// </summary>
		public static void Init(Type systemsType, string[] enabledSystems)
		{
			s_enabledSystems = enabledSystems == null ? null : new HashSet<string>(enabledSystems);
		}

		private static bool IsEnabled(LogID id)
		{
			return s_enabledSystems == null || s_enabledSystems.Contains(id.ToString());
		}

		public static void Log(string message, Severity severity, LogID id)
		{
			if (!IsEnabled(id))
			{
				return;
			}

			UnityEngine.Debug.Log("[" + id.ToString() + "] " + message);
		}
	}
}
