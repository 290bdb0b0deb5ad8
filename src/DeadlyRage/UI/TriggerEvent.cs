namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// A named message for scripted steps, such as a hint closing or the player being reborn.
	/// </summary>
	public struct TriggerEvent
	{
		public string msg;
	}
}
