/*
 * Base view contract: turn the view on or off.
 */
namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface IView
    {
        void SetActive(bool isActive);
    }
}
