namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Which tail of the hint bubble points at the target; Center shows none.
	/// </summary>
	public enum HintDirection
	{
		Center,
		LeftBottom,
		RightBottom,
		LeftTop,
		RightTop
	}
}
