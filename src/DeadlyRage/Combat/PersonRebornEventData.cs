/*
 * Carries a person id and a kill flag for a reborn event.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct PersonRebornEventData
    {
        public string personId;
        public bool kill;
    }
}
