namespace MeldeRio
{
	/// <summary>
	/// The unit that a time score is sent in.
	/// </summary>
	public enum LeaderboardScoreTimeFormats
	{
		Minutes, Seconds, Centiseconds, Milliseconds
	}
}
