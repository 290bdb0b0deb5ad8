/*
 * Chooses how a product number is shown: off, as text, or in a panel.
 */
namespace TorvaRio.DeadlyRage.UI
{
    public enum MarketProductNumberType
    {
        Off,
        Text,
        Panel
    }
}
