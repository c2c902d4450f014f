namespace MeldeRio
{
	/// <summary>
	/// The platforms that a score or achievement id belongs to.
	/// </summary>
	public enum ScorePlatforms
	{
		GooglePlay, Selrinia
	}
}
