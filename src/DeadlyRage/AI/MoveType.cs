namespace TorvaRio.DeadlyRage.AI
{
    /// <summary>
    /// Move walks the distance; LookAt only turns the fighter toward the goal.
    /// </summary>
    public enum MoveType
    {
        Move,
        LookAt
    }
}
