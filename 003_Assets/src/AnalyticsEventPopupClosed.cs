/*
 * Describes a closed popup. It carries the shared base fields plus the popup number, the action
 * the player took, the current sale and what triggered the popup, sent as Popup_Closed.
 */
using System.Collections.Generic;

public class AnalyticsEventPopupClosed : AnalyticsEventBase
{
    public int popupNumber;
    public string PopupActionTaken;
    public string CurrentSale;
    public string TriggeredBy;

    public override string EventName => "Popup_Closed";

    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "popupNumber", popupNumber },
        { "PopupActionTaken", PopupActionTaken },
        { "CurrentSale", CurrentSale },
        { "TriggeredBy", TriggeredBy },
    };
}
