namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Uses the item the person carries in the slot of ItemType.
    /// </summary>
    public class UseItemCommand : PersonCommand
    {
        public ItemType ItemType { get; set; }

        /// <summary>
        /// The person must be alive and allowed to use items, and the item must have a use left
        /// that fits the person now.
        /// </summary>
        public override bool IsCanExecute(IPerson person)
        {
            var item = person.GetItem(ItemType);
            return !person.IsDead() && person.CanUseItem && item != null && item.CanUseNumber > 0 &&
                   item.Data.CanUse(person);
        }
    }
}
