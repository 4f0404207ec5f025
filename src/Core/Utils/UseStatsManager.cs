namespace Core.Utils
{
	/// <summary>
	/// Counts boots (each start of the game) and sessions (each start plus each resume from a
	/// pause) and keeps both in the save data under the stats_ keys.
	/// </summary>
	public class UseStatsManager : MonoSingleton<UseStatsManager>
	{
		private const string BOOT_COUNT = "stats_boot_count";
		private const string SESSION_COUNT = "stats_session_count";

		protected override void Init()
		{
			base.Init();

			SaveDataManager.SetInt(BOOT_COUNT, GetNumberOfBoots() + 1);
			StartSession();
		}

		public int GetNumberOfBoots()
		{
			return SaveDataManager.GetInt(BOOT_COUNT, 0);
		}

		public int GetNumberOfSessions()
		{
			return SaveDataManager.GetInt(SESSION_COUNT, 0);
		}

		private void StartSession()
		{
			SaveDataManager.SetInt(SESSION_COUNT, GetNumberOfSessions() + 1);
		}

		private void OnApplicationPause(bool paused)
		{
			// A resume starts a new session.
			if (!paused)
			{
				StartSession();
			}
		}
	}
}
