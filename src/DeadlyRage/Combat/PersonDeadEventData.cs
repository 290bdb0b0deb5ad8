namespace TorvaRio.DeadlyRage.Combat
{
    public struct PersonDeadEventData
    {
        public string personId;
        public int personGroupId;
        /// <summary>
        /// Carries the group id as well, so listeners can filter by group without a lookup.
        /// </summary>
        public float killScore;
    }
}
