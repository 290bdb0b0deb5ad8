namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Turns the person around when Turn is set, otherwise makes it face the point PositionX.
    /// </summary>
    public class LookAtCommand : PersonCommand
    {
        public bool Turn { get; set; }
        public float PositionX { get; set; }

        public override bool IsCanExecute(IPerson person)
        {
            return person.CanTurn;
        }
    }
}
