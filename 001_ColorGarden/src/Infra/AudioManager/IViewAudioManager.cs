namespace Infra.AudioManager
{
    /// <summary>
    /// Plays named clips; group "" is the default group.
    /// </summary>
    public interface IViewAudioManager
    {
        void PlaySound(string clipName, string group = "", PlayType playType = PlayType.OneShot, bool loop = false);

        /// <summary>
        /// Stops the group's sounds at once, or lets them fade out when fadeOut is set.
        /// </summary>
        void StopSounds(string group, bool fadeOut = false);
    }
}
