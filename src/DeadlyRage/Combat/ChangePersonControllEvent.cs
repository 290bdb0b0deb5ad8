namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// The hero is given back to the player (active) or taken over by something else.
    /// </summary>
    public struct ChangePersonControllEvent
    {
        public bool active;
    }
}
