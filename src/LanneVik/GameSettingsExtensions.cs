using UnityEngine;

namespace LanneVik
{
	/// <summary>
	/// Extension helpers over GameSettings.
	/// </summary>
	public static class GameSettingsExtensions
	{
		/// <summary>
		/// Android ad settings win whenever they are present, on every platform. Otherwise
		/// adSettings is returned.
		/// </summary>
		public static GameSettings.AdSettings GetAdSettings ( this GameSettings obj )
		{
			return obj.adSettingsAndroid == null ? obj.adSettings : obj.adSettingsAndroid;
		}
	}
}
