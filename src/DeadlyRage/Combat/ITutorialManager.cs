/*
 * Takes Action callbacks tied to a skill cast (optionally with a direction), an item use or a
 * move; SetItemType sets an item type.
 */
using System;
using TorvaRio.DeadlyRage.Skills;
using TorvaRio.DeadlyRage.Items;

namespace TorvaRio.DeadlyRage.Combat
{
    public interface ITutorialManager
    {
        void SetItemType(ItemType itemType);
        void WaitForCast(Skill skill, Action action);
        void WaitForCast(Skill skill, Direction direction, Action action);
        void WaitForItem(Action action);
        void WaitForMove(Action action);
    }
}
