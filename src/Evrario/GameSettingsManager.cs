using System.Collections;
using LanneVik;
using UnityEngine;

namespace Evrario
{
	/// <summary>
	/// Serves the game settings: the defaults shipped as a data file until the server's
	/// games-settings answer (cached or fetched) replaces them.
	/// </summary>
	public class GameSettingsManager : Core.Utils.MonoSingleton<GameSettingsManager>
	{
		#region constants
		private const string DEFAULT_SETTINGS_PATH = "Settings/DefaultGameSettings";
		#endregion

		#region private fields
		private GameSettings m_gameSettings;
		#endregion

		#region MonoBehaviour Functions
		protected override void Init()
		{
			m_gameSettings = LoadDefaultGameSettings();

			// The first boot has no player yet, so the request only reads the cache; a new player
			// asks again.
			EvrarioEvents.NewPlayer += HandleNewPlayer;

			RequestGameSettings();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			EvrarioEvents.NewPlayer -= HandleNewPlayer;
		}
		#endregion

		#region public methods
		public GameSettings GetGameSettings()
		{
			return m_gameSettings;
		}
		#endregion

		#region private methods
		private static GameSettings LoadDefaultGameSettings()
		{
			GameSettings settings = new GameSettings();

			TextAsset asset = Resources.Load<TextAsset>(DEFAULT_SETTINGS_PATH);
			Hashtable data = asset != null ? JSON.JsonDecode(asset.text) as Hashtable : null;

			if (data == null)
			{
				Debug.LogError("GameSettingsManager: no default settings at " + DEFAULT_SETTINGS_PATH);
				return settings;
			}

			settings.FromHashtable(data);
			return settings;
		}

		private void RequestGameSettings()
		{
			SysaLia.GameSettings.RequestGameSettings(new BaseOptions(), HandleGameSettingsError, HandleGameSettingsResponse, HandleGameSettingsResponse);
		}

		private void HandleNewPlayer(Player player)
		{
			RequestGameSettings();
		}

		private void HandleGameSettingsResponse(ResponseObjectHandler handler)
		{
			if (handler == null || handler.GetNumHits() == 0)
			{
				return;
			}

			GameSettings settings = handler.GetHitFromIndex<GameSettings>(0);

			// Only settings of this game, and not older than the current ones, replace them.
			if (settings != null && settings.IsNewer(m_gameSettings))
			{
				m_gameSettings = settings;
			}
		}

		private void HandleGameSettingsError(Hashtable error)
		{
			if (string.IsNullOrEmpty(Server.Instance.AuthDetails.authPlayerId))
			{
				// A first start asks before the sign-in, from the cache only; NewPlayer asks again.
				return;
			}

			Debug.LogWarning("GameSettingsManager: settings request failed, keeping the current settings");
		}
		#endregion
	}
}
