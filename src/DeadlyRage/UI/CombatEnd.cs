namespace TorvaRio.DeadlyRage.Combat
{
	/// <summary>
	/// Sent once when the battle is over, won or lost.
	/// </summary>
	public struct CombatEnd
	{
		public bool win;
	}
}
