namespace TorvaRio.DeadlyRage.Combat
{
	/// <summary>
	/// Sent when the player tries a skill that cannot be cast; noFury tells that fury was short.
	/// </summary>
	public struct CantCastSkill
	{
		public bool noFury;
	}
}
