namespace TorvaRio.DeadlyRage.AI
{
    /// <summary>
    /// How SelectTarget picks the new target: an enemy or ally of the fighter, a member of a given
    /// group, or a person by id.
    /// </summary>
    public enum SelectTargetType
    {
        Enemy,
        Ally,
        ByGroup,
        ById
    }
}
