/*
 * Describes a saved game through read-only properties: whether it is open, its file name,
 * description and cover image URL, its total play time and its last modified time.
 */
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
        bool IsOpen
        {
            get;
        }

        string Filename
        {
            get;
        }

        string Description
        {
            get;
        }

        string CoverImageURL
        {
            get;
        }
        TimeSpan TotalTimePlayed
        {
            get;
        }

        DateTime LastModifiedTimestamp
        {
            get;
        }
    }
}
