/*
 * Names the kinds of menu element: perk, item or hero slot.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum MenuElementType
    {
        Perk,
        Item,
        HeroSlot
    }
}
