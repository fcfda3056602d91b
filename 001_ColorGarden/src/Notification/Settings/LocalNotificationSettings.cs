using System;

namespace ColorGarden.Notification.Settings
{
    /// <summary>
    /// One local reminder's settings; LocalNotificationSettingsInstaller binds the scene's list.
    /// </summary>
    [Serializable]
    public class LocalNotificationSettings
    {
        public LocalNotificationType Type;
    }
}
