namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// The way a person faces or an action goes along the x axis.
    /// </summary>
    public enum Direction
    {
        Left,
        Right
    }
}
