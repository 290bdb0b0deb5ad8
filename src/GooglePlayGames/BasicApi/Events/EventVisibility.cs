/*
 * Marks an event as hidden or revealed; the numbering starts at 1, not 0.
 */
namespace GooglePlayGames.BasicApi.Events
{
    public enum EventVisibility
    {
        Hidden = 1,
        Revealed = 2
    }
}
