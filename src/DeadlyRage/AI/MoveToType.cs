namespace TorvaRio.DeadlyRage.AI
{
    /// <summary>
    /// When MoveTo is done: at the goal's position, within the distance of it, at least the
    /// distance away, or once facing it.
    /// </summary>
    public enum MoveToType
    {
        AtPosition,
        AllowLess,
        AllowMore,
        LookAt
    }
}
