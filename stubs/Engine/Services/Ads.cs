// Stand-in for the ironSource ads manager (IronSourceManager); see README.
using System;
using UnityEngine;

/// <summary>
/// The scene's ads manager; its events report ads that the host bridge plays.
/// </summary>
public class IronSourceManager : MonoBehaviour
{
    public static event Action AdShown;
#pragma warning disable CS0067 // No one taps an ad played here.
    public static event Action AdClicked;
#pragma warning restore CS0067
    public static event Action RVShown;
    public static event Action RVCompleted;

    public static IronSourceManager instance { get; private set; }

    /// <summary>
    /// Whether ads are delivered.
    /// </summary>
    public bool Deliver { get; set; } = true;

    /// <summary>
    /// A rewarded video is reported shown and completed; any other ad shown.
    /// </summary>
    internal static void NotifyAdPlayed(bool rewarded)
    {
        if (rewarded)
        {
            RVShown?.Invoke();
            RVCompleted?.Invoke();
        }
        else
        {
            AdShown?.Invoke();
        }
    }

    private void Awake()
    {
        instance = this;
    }
}
