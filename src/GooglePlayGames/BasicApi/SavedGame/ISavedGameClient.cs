/*
 * Drives the saved-game lifecycle: open a file with automatic or manual conflict resolution, read
 * its bytes, commit updated metadata and bytes, list all saves, pick one through a UI, or delete
 * one. Read, commit and delete take an ISavedGameMetadata that an open, a fetch or the select UI
 * handed back earlier. Every operation except delete reports through a callback with a status.
 */
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void OpenWithManualConflictResolution(string filename, DataSource source,
            bool prefetchDataOnConflict, ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void FetchAllSavedGames(DataSource source, Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);
        /// <summary>
        /// Delete takes no callback, so its outcome never reaches the caller through this
        /// interface.
        /// </summary>
        void Delete(ISavedGameMetadata metadata);
    }
}
