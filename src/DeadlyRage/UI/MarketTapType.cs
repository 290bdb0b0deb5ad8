/*
 * Lists the market tap kinds: item, money, potion, boost and trader upgrade.
 */
namespace TorvaRio.DeadlyRage.UI
{
    public enum MarketTapType
    {
        Item,
        Money,
        Potion,
        Boost,
        TraderUpgrade
    }
}
