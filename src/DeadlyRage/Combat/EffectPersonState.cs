namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Which state effect holds a person while its State is PersonState.Effect.
    /// </summary>
    public enum EffectPersonState
    {
        Generic,
        Hit,
        Shield,
        Spawn,
        CanRebornDead
    }
}
