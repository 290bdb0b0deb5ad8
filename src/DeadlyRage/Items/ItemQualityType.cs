namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// A is the plain quality; each later value is better, and lists sort the better ones first.
	/// </summary>
	public enum ItemQualityType
	{
		A,
		B,
		C
	}
}
