/*
 * Carries no data, so only the event's type is meaningful to a receiver.
 */
namespace ColorGarden.Lobby.Event
{
    public class CollectHarvestEvent
    {
    }
}
