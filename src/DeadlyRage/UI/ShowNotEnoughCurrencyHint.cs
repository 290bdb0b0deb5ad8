namespace TorvaRio.DeadlyRage.UI
{
	/// <summary>
	/// Asks the top panel to point a hint at the counter of the currency that is short.
	/// </summary>
	public struct ShowNotEnoughCurrencyHint
	{
		public CurrencyType currencyType;
	}
}
