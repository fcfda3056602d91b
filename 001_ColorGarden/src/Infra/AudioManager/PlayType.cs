namespace Infra.AudioManager
{
    /// <summary>
    /// How a sound is played in its group: OneShot fires on the group's source over whatever it
    /// plays, Single stops the group's other sounds first, Parallel plays on a free source beside
    /// them.
    /// </summary>
    public enum PlayType
    {
        OneShot,
        Single,
        Parallel
    }
}
