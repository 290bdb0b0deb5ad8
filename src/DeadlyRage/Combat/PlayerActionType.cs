/*
 * Lists the kinds of player action: skill, move, item, or all of them.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public enum PlayerActionType
    {
        Skill,
        Move,
        All,
        Item
    }
}
