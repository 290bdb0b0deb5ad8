namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Removes the cover put up by ShowBlackScreenEventData.
	/// </summary>
	public struct CloseBlackScreenEventData
	{
	}
}
