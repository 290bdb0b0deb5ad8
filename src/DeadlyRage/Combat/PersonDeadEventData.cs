/*
 * Describes a dead person by id and group id, with a float kill score.
 */
namespace TorvaRio.DeadlyRage.Combat
{
    public struct PersonDeadEventData
    {
        public string personId;
        public int personGroupId;
        public float killScore;
    }
}
