/*
 * Clip name constants; each value is the same as its field name.
 */
namespace Infra.AudioManager
{
    public static class AudioClipTag
    {
        public const string ButtonClicked = "ButtonClicked";
    }
}
