/*
 * Carries only a person's id as a struct payload for this event.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct PersonCanRebornDead
    {
        public string personId;
    }
}
