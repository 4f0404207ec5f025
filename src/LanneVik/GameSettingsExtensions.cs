using UnityEngine;

namespace LanneVik
{
	/// <summary>
	/// Extension helpers over GameSettings.
	/// </summary>
	public static class GameSettingsExtensions
	{
		/// <summary>
		/// On Android, the Android ad settings win whenever they are present. Otherwise adSettings is
		/// returned.
		/// </summary>
		public static GameSettings.AdSettings GetAdSettings ( this GameSettings obj )
		{
			return obj.adSettingsAndroid == null || Application.platform != RuntimePlatform.Android ? obj.adSettings : obj.adSettingsAndroid;
		}
	}
}
