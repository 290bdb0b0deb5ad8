/*
 * The currency kinds: the four in CurrencyData, plus hearts.
 */
namespace TorvaRio.DeadlyRage
{
    public enum CurrencyType
    {
        Gold,
        SoulStone,
        Skull,
        Medal,
        Heart
    }
}
