namespace MeldeRio
{
	/// <summary>
	/// How a leaderboard's score is given.
	/// </summary>
	public enum LeaderboardScoreFormats
	{
		Numerical, Time
	}
}
