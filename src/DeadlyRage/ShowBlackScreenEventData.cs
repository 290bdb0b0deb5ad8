namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Asks the menu to cover the screen and block input until a CloseBlackScreenEventData.
	/// </summary>
	public struct ShowBlackScreenEventData
	{
	}
}
