namespace TorvaRio.DeadlyRage.Combat
{
	/// <summary>
	/// Sent when a combat cut-scene ends; the HUD hides its dialogue panel.
	/// </summary>
	public struct EndCutscene
	{
	}
}
