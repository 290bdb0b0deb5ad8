namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Walks the person one step in the direction; it is sent again every step the walk goes on.
    /// </summary>
    public class MoveCommand : PersonCommand
    {
        public Direction direction;

        public override bool IsCanExecute(IPerson person)
        {
            return !person.IsDead() && person.CanMove;
        }
    }
}
