namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Describes one damage, heal or effect attachment and its source. A value type: a caller
    /// may change its copy without touching the one it came from.
    /// </summary>
    public struct ActionInfo
    {
        /// <summary>
        /// The x of the source, for facing and push direction checks.
        /// </summary>
        public float sourcePosition;
        /// <summary>
        /// Id of the source person, or the name of another source such as "System".
        /// </summary>
        public string sourceId;
        /// <summary>
        /// Name of the skill, effect or item behind the action.
        /// </summary>
        public string actionName;
        /// <summary>
        /// The source's side; -1 is no side.
        /// </summary>
        public int groupId;
        public bool healAnimation;
        /// <summary>
        /// Comes from no side, so a shield does not block it.
        /// </summary>
        public bool undirected;
        public bool heavy;
        /// <summary>
        /// The effect attaches even to a dead person.
        /// </summary>
        public bool attachOnDead;
        /// <summary>
        /// Set by the receiving person before it asks its effects about the action.
        /// </summary>
        public ActionType actionType;
    }
}
