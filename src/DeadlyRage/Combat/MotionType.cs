namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Stages of a moving effect's animation object, by animation name index: it starts, moves in
    /// a loop, and plays Destroy at the end.
    /// </summary>
    public enum MotionType
    {
        Start,
        Move,
        Destroy
    }
}
