/// <summary>
/// Camera panner contract: reset position and zoom, and react to entering game mode.
/// </summary>
public interface IPanner
{
    void ResetPosition();
    void ResetZoom();
    void EnteredGameMode();
}
