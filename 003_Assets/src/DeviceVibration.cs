/*
 * Maps a force value to a platform vibration: on iPhone one of three haptic impact levels, on
 * Android a Vibrator call with force scaled by 255; other platforms do nothing.
 */
using ToolShed.Android.OS;
using UnityEngine;

public static class DeviceVibration
{
    public static void Vibrate(float force)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TriggerHaptic(force);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            TriggerAndroidVibration(force);
        }
    }

    private static void TriggerHaptic(float force)
    {
        iOSHapticFeedback.iOSFeedbackType type = iOSHapticFeedback.iOSFeedbackType.ImpactLight;
        // Below 0.33 gives light, below 0.66 gives medium, and anything else gives heavy, so 0.5
        // gives medium.
        if (force < 0.33f)
        {
            type = iOSHapticFeedback.iOSFeedbackType.ImpactLight;
        }
        else if (force < 0.66f)
        {
            type = iOSHapticFeedback.iOSFeedbackType.ImpactMedium;
        }
        else
        {
            type = iOSHapticFeedback.iOSFeedbackType.ImpactHeavy;
        }

        iOSHapticFeedback.Instance.Trigger(type);
    }

    private static void TriggerAndroidVibration(float force)
    {
        // A force of 0.2 becomes 51.
        Vibrator.Vibrate(1L, Mathf.RoundToInt(force * 255));
    }
}
