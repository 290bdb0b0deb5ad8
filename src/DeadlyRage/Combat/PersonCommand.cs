namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// An order given to a person through IPerson.ExecuteCommand, by the player's input, an AI
    /// node, a trigger or an effect.
    /// </summary>
    public abstract class PersonCommand
    {
        /// <summary>
        /// Whether the person can carry the command out now; the player's controller keeps a
        /// command waiting until this holds.
        /// </summary>
        public abstract bool IsCanExecute(IPerson person);
    }
}
