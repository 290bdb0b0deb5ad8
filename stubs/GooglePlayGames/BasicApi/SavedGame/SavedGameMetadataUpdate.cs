// Stand-in for Google Play Games' GooglePlayGames.BasicApi.SavedGame.SavedGameMetadataUpdate: a saved-game metadata change passed to ISavedGameClient; the game makes none.
namespace GooglePlayGames.BasicApi.SavedGame
{
    public struct SavedGameMetadataUpdate
    {
    }
}
