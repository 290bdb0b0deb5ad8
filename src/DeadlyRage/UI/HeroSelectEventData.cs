namespace TorvaRio.DeadlyRage.UI
{
	/// <summary>
	/// Raised when the player picks a hero icon.
	/// </summary>
	public struct HeroSelectEventData
	{
		public HeroData hero;
	}
}
