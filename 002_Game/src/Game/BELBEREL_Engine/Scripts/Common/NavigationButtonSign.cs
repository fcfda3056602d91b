/*
 * Left or right direction passed by world navigation buttons.
 */
namespace Game.BELBEREL_Engine.Scripts.Common
{
    public enum NavigationButtonSign
    {
        Left,
        Right
    }
}
