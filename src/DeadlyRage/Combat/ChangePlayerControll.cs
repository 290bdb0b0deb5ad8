namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// The player's control was switched on or off.
    /// </summary>
    public struct ChangePlayerControll
    {
        public bool controlOn;
    }
}
