/*
 * Carries a selected Level as an event payload.
 */
using TorvaRio.DeadlyRage.Combat;

namespace TorvaRio.DeadlyRage.UI
{
    public struct SelectedLevelEventData
    {
        public Level level;
    }
}
