/*
 * Carries an order from a source person to a target person, with a direction and a skill name.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct PersonOrderEventData
    {
        public string sourceId;
        public string targetId;
        public Direction direction;
        public string skillName;
    }
}
