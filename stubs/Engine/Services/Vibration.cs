// Stand-in for device vibration and haptics (ToolShed.Android.OS.Vibrator, iOSHapticFeedback); see README.
namespace ToolShed.Android.OS
{
    /// <summary>
    /// The Android vibrator; the last vibration is kept for reading.
    /// </summary>
    public static class Vibrator
    {
        public static long LastMilliseconds { get; private set; }

        /// <summary>Amplitude 1..255 of the last vibration; 0 when none yet.</summary>
        public static int LastAmplitude { get; private set; }

        public static int Count { get; private set; }

        public static void Vibrate(long milliseconds, int amplitude)
        {
            LastMilliseconds = milliseconds;
            LastAmplitude = amplitude;
            Count++;
        }
    }
}

/// <summary>
/// The iOS haptic engine; the last feedback triggered is kept for reading.
/// </summary>
public class iOSHapticFeedback
{
    public enum iOSFeedbackType
    {
        ImpactLight,
        ImpactMedium,
        ImpactHeavy
    }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();

    /// <summary>The last feedback triggered; null when none yet.</summary>
    public static iOSFeedbackType? LastTriggered { get; private set; }

    public void Trigger(iOSFeedbackType feedbackType)
    {
        LastTriggered = feedbackType;
    }
}
