namespace TorvaRio.DeadlyRage.AI
{
    /// <summary>
    /// What an AI distance check or move is measured to: the current target, a person, point or
    /// block by id, or the nearest enemy or person found (the NotTarget kinds skip the current
    /// target).
    /// </summary>
    public enum BehaviorAITargetType
    {
        Target,
        Person,
        EnemyNotTarget,
        AllNotTarget,
        Enemy,
        Point,
        Block
    }
}
