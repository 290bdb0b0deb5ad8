namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Raised when a level is won; levelName is the level asset's name.
	/// </summary>
	public struct LevelComplete
	{
		public string levelName;
	}
}
