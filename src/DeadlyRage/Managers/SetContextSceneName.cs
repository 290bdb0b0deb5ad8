namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Names the scene the player is in now, for analytics and crash reports.
	/// </summary>
	public struct SetContextSceneName
	{
		public string sceneName;
	}
}
