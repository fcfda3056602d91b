namespace Infra.AudioManager
{
    /// <summary>
    /// The audio manager as controllers get it; views get it as IViewAudioManager.
    /// </summary>
    public interface IAudioManager : IViewAudioManager
    {
    }
}
