using System;

namespace Core.Utils
{
	/// <summary>
	/// Wall-clock time since the Unix epoch (UTC).
	/// </summary>
	public static class Date
	{
		public static long GetEpochTimeMills()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		public static long GetEpochTimeSeconds()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
