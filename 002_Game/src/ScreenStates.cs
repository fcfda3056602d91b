/// <summary>
/// Screen modes the app switches between: world view or game view.
/// </summary>
public enum ScreenStates
{
    World,
    Game
}
