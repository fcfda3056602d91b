using System.Collections.Generic;

public class AnalyticsEventPopupClosed : AnalyticsEventBase
{
    public int popupNumber;
    public string PopupActionTaken;
    public string CurrentSale;
    public string TriggeredBy;

    public override string EventName => "Popup_Closed";

    /// <summary>
    /// "PopupActionTaken" is always sent as the literal "Opened" for this event, not the
    /// PopupActionTaken field.
    /// </summary>
    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "popupNumber", popupNumber },
        { "PopupActionTaken", "Opened" },
        { "CurrentSale", CurrentSale },
        { "TriggeredBy", TriggeredBy },
    };
}
