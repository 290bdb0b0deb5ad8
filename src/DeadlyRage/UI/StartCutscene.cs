namespace TorvaRio.DeadlyRage.Combat
{
	/// <summary>
	/// Sent when a combat cut-scene starts; the HUD switches to its dialogue panel.
	/// </summary>
	public struct StartCutscene
	{
	}
}
