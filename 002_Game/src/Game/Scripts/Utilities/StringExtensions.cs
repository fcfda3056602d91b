/*
 * Shortens large numbers for display with K, M or B suffixes. The lower band of each suffix keeps
 * one optional decimal, and the upper band groups digits.
 */
namespace Game.Scripts.Utilities
{
    public static class StringExtensions
    {
        public static string ToShortenedString(this double value)
        {
            // For example, 12,345 gives 12.3K, 123,456 gives 123K, and 9,999 stays 9,999.
            if(value >= 100000000000)      { return ((value / 1000000000)).ToString("#,0" + "B"); }
            if(value >= 10000000000)       { return ((value / 1000000000)).ToString("0.#" + "B"); }
            if(value >= 100000000)         { return ((value / 1000000)).ToString("#,0" + "M"); }
            if(value >= 10000000)          { return ((value / 1000000)).ToString("0.#" + "M"); }
            if(value >= 100000)            { return ((value / 1000)).ToString("#,0" + "K"); }
            if(value >= 10000)             { return ((value / 1000)).ToString("0.#" + "K"); }
            return value.ToString("#,0");
        }
    }
}
