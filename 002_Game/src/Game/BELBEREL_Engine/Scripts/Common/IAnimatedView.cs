/*
 * View that can be shown or hidden with animation, extending IView.
 */
namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface IAnimatedView : IView
    {
        void SetActiveAnimated(bool isActive);
    }
}
