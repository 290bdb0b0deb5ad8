/*
 * Chooses whether persons are selected by group id or by tag.
 */
namespace TorvaRio.DeadlyRage.Triggers
{
    public enum PersonsSelectType
    {
        ByGroupId,
        ByTag
    }
}
