namespace MeldeRio
{
	/// <summary>
	/// Which end of a leaderboard is best.
	/// </summary>
	public enum LeaderboardSortOrders
	{
		HighToLow, LowToHigh
	}
}
