namespace TorvaRio.DeadlyRage.Effects
{
    /// <summary>
    /// What a projectile hits: the nearest enemy on its way, or every enemy in its range.
    /// </summary>
    public enum ArrowTargetType
    {
        Enemy,
        EnemyGroup
    }
}
