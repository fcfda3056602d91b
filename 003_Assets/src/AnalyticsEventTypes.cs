/// <summary>
/// Holds event names as string constants, each matching the literal that the corresponding event
/// class returns from EventName. The purchase store popup event reads StoreOpen and StoreClosed
/// from here, while the others write their names as literals. SessionNumber is a payload key used
/// by the base Data, not an event name. Both notification event classes send under the single
/// Notification name.
/// </summary>
public class AnalyticsEventTypes
{
    public const string SessionNumber = "SessionNumber";
            public const string LevelUp = "Level_Up";
            public const string Notification = "Notification_Clicked";
            public const string AdShown = "Ad_Shown";
            public const string AdClicked = "Ad_Clicked";
            public const string RVShown = "RV_Shown";
            public const string PopupOpened = "Popup_Opened";
            public const string PopupClosed = "Popup_Closed";
            public const string InApp = "InApp_Purchase";
            public const string RVCompleted = "RV_Completed";
            public const string PlayerAttribution = "Player_Attribution";
            public const string EnergyUpdate = "Energy_Update";
            public const string MapUnlocked = "Map_Unlocked";
            public const string TilePlayed = "Tile_Played";
            public const string TileStarted = "Tile_Started";
            public const string TutorialFinished = "Tutorial_End";
            public const string StoreOpen = "Store_Open";
            public const string StoreClosed = "Store_Closed";
            /// <summary>
            /// AnalyticsEventAcceptGDPR sends this name, written out as a literal.
            /// </summary>
            public const string AcceptGDPR = "GDPR";
}
