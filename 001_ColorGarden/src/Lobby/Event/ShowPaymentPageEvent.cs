/*
 * Empty marker message; only its type carries meaning, as a payment page request.
 */
namespace ColorGarden.Lobby.Event
{
    public class ShowPaymentPageEvent
    {
    }
}
