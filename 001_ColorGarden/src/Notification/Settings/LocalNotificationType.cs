/*
 * Kinds of local notification: coin harvest, retention, or full packs.
 */
namespace ColorGarden.Notification.Settings
{
    public enum LocalNotificationType
    {
        CoinsHarvest,
        Retention,
        PacksFull
    }
}
