namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Specifies how to resolve a conflict in saved game state when performing an
    /// automatic open request.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// Members have no explicit values, so their numbers follow the order of declaration.
        /// Inserting one shifts every later member.
        /// </summary>
        UseLongestPlaytime,
        UseOriginal,
        UseUnmerged,
        /// <summary>
        /// Use the operation's CONFLICT_CALLBACK member as a form to get feedback from the player about
        /// how to handle the conflict.
        /// </summary>
        UseManual,
        /// <summary>
        /// Get the last saved version of the game
        /// </summary>
        UseLastKnownGood,

        /// <summary>
        /// The last member, so a new one can be added after it without shifting the others.
        /// </summary>
        UseMostRecentlySaved,
    }
}
