namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// The kind of action a person receives, set by the person as it takes the action.
    /// </summary>
    public enum ActionType
    {
        ApplyDamage,
        AttachEffect
    }
}
