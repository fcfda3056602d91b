/// <summary>
/// Holds integer ids for the loader scene and the game scene.
/// </summary>
public static class SceneConsts
{
    public const int Loader = 1;
    public const int Game = 2;
}
