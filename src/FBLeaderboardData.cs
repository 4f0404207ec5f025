/*
 * Holds leaderboard entries, each a score paired with a user's name and id.
 */
using System;

public class FBLeaderboardData
{
	[Serializable]
	public class User
	{
		public string name;
		public string id;
	}

	[Serializable]
	public class Data {
		public int score;
		public User user;
	}

	public Data[] data;
}
