namespace Infra.AudioManager
{
    /// <summary>
    /// A view that plays sounds through the audio manager it is handed.
    /// </summary>
    public interface IViewAudioRequester
    {
        IViewAudioManager ViewAudioManager { set; }
    }
}
