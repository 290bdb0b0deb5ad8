/*
 * Lists the relations a targeting query can select by: enemy, ally, same group or all.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public enum PersonSelectType
    {
        Enemy,
        Ally,
        SameGroup,
        All
    }
}
