// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Events.IEvent: an event that IEventsClient fetches; the game reads none of it.
namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}
