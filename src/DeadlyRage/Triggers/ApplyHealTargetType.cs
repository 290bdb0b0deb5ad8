namespace TorvaRio.DeadlyRage.Triggers
{
    /// <summary>
    /// Who a trigger's impact reaches: one person by id, the allies of a group, or the group itself.
    /// </summary>
    public enum ApplyHealTargetType
    {
        Person,
        Ally,
        Group
    }
}
