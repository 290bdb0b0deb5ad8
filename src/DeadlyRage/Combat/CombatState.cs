namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// None is the state before the hero is spawned; combat time runs only in Run.
    /// </summary>
    public enum CombatState
    {
        None,
        Start,
        Run,
        Pause,
        WaitReborn,
        End
    }
}
