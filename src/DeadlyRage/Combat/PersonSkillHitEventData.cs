/*
 * Names the skill of a skill hit together with the id and group of its source person.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct PersonSkillHitEventData
    {
        public string sourceId;
        public int sourceGroupId;
        public string skillName;
    }
}
