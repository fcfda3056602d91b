/*
 * Exposes a global sound setting kept in player prefs, created with the key "Sounds" and the value
 * true.
 */
using Assets.Core.JellyTools.External_Utils.PlayerPrefs;

namespace Assets.Core.HyperEngine.Scripts.Engine
{
    public static class SettingsManager
    {
        public static BooleanPlayerPrefField Sounds = new BooleanPlayerPrefField("Sounds", true);
    }
}
