using System;
using System.Collections.Generic;

namespace Core.Debugging
{
	/// <summary>
	/// Log front end: each line names its system (LogID) and severity and goes to the engine log
	/// when that system is enabled.
	/// </summary>
	public static class Debugger
	{
		public enum Severity
		{
			MESSAGE,
			WARNING,
			ERROR
		}

		/// <summary>
		/// The systems a line can belong to, in the order of SharedSystems.Systems.
		/// </summary>
		public enum LogID
		{
			EVRARIO,
			OS_MESSAGES,
			HTTP_REQUEST,
			HTTP_RESPONSE,
			HTTP_PRETTY_RESPONSE,
			SERVER_OBJECT,
			SERVER_CACHE,
			ANALYTICS,
			UA_ANALYTICS,
			AUDIO,
			SCREEN_MANAGER,
			POPUP_MANAGER,
			DRAG_AND_DROP,
			QUEST,
			UIIMAGE_PICKER,
			CAMERA_FEED,
			CORE,
			WEB_IMAGE,
			FACEBOOK_HELPER,
			MARKET,
			ADS,
			GDPR,
			TEXT_MANAGER,
			UPGRADES_SERVER,
			APPS_FLYER,
			DEBUG_UTILS,
			MENU_MEDIATOR,
			NOTIFICATIONS,
			SAVE_DATA,
			EVERYPLAY,
			CROSS_PROMOTION,
			GAME_SETTINGS,
			MUTATION_HISTORY,
			SPECIAL_OFFER,
			XPSYSTEM,
			ECONOMY,
			THEME_MANAGER,
			NETWORK_MANAGER,
		}

		#region private fields
		private static Type s_systemsType;
		private static HashSet<string> s_enabledSystems;
		#endregion

		/// <summary>
		/// systemsType names the project's systems enum; enabledSystems lists the system names that
		/// log (null: every system logs).
		/// </summary>
		public static void Init(Type systemsType, string[] enabledSystems)
		{
			s_systemsType = systemsType;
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

			string line = "[" + id.ToString() + "] " + message;

			switch (severity)
			{
				case Severity.ERROR:
					UnityEngine.Debug.LogError(line);
					break;
				case Severity.WARNING:
					UnityEngine.Debug.LogWarning(line);
					break;
				default:
					UnityEngine.Debug.Log(line);
					break;
			}
		}
	}
}
