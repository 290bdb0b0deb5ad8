/*
 * Settles a saved-game conflict by choosing existing metadata, or by choosing it together with a
 * metadata update and new bytes.
 */
namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface IConflictResolver
    {
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);
        void ResolveConflict(ISavedGameMetadata chosenMetadata,
                             SavedGameMetadataUpdate metadataUpdate,
                              byte[] updatedData);
    }
}
