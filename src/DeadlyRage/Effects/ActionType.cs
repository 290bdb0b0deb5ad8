namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// The kind of action a person receives; None until the person sets it.
    /// </summary>
    public enum ActionType
    {
        None,
        ApplyDamage,
        ApplyHeal,
        AttachEffect
    }
}
