/*
 * Gallery view that can be shown, closed, and refreshed through UpdateGallery.
 */
using Game.BELBEREL_Engine.Scripts.Common;

public interface IGalleryView : IView, ICloseView
{
    void UpdateGallery();
}
