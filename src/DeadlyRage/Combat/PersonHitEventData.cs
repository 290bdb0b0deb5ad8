/*
 * Describes a hit on a person: id and group, integer damage, and the names of the action and of
 * its source.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct PersonHitEventData
    {
        public string personId;
        public int personGroupId;
        public int damage;
        public string actionSourceName;
        public string actionName;
    }
}
