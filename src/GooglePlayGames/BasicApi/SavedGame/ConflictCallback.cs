namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// A structure for passing metadata and data related to two different game states.
    /// </summary>
    /// <param name="resolver">The conflict resolution implementation.
    /// Allows you to resolve this conflict by either choosing among already existing
    /// saved games or creating a new one (resolve by supplying new metadata and data).</param>
    /// <param name="original">Original metadata.</param>
    /// <param name="originalData">Original data.</param>
    /// <param name="unmerged">metadata of the save that could not be merged with the current state.</param>
    /// <param name="unmergedData">data of the save that could not be merged with the current state.</param>
    public delegate void ConflictCallback(IConflictResolver resolver,
                                          ISavedGameMetadata original, byte[] originalData,
                                          ISavedGameMetadata unmerged, byte[] unmergedData);
}
