/*
 * Describes an opened popup. It carries the shared base fields plus the popup number, the current
 * sale, whether the popup was pushed and what triggered it.
 */
using System.Collections.Generic;

public class AnalyticsEventPopupOpened : AnalyticsEventBase
{
    public int popupNumber;
    public string PopupActionTaken;
    public string CurrentSale;
    public bool IsPushed;
    public string TriggeredBy;

    public override string EventName => "Popup_Opened";

    /// <summary>
    /// PopupActionTaken is always sent as the literal Opened.
    /// </summary>
    public override Dictionary<string, object> Data => new Dictionary<string, object>(base.Data)
    {
        { "popupNumber", popupNumber },
        { "PopupActionTaken", "Opened" },
        { "CurrentSale", CurrentSale },
        { "IsPushed", IsPushed },
        { "TriggeredBy", TriggeredBy },
    };
}
