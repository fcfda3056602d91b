using System;

public static class TimeSpanUtil
{
    /// <summary>
    /// Hours, minutes and seconds as "hh:mm:ss"; hours run past 24, e.g. 1 day 2 hours is "26:00:00".
    /// </summary>
    public static string GetFormattedTime(TimeSpan time)
    {
        return $"{(int)time.TotalHours:00}:{time.Minutes:00}:{time.Seconds:00}";
    }
}
