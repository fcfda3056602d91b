/*
 * Contract for saving a photo for sharing and returning a string.
 */
namespace ColorGarden
{
    public interface IPhotoshootHelper
    {
        string SavePhotoForSharing();
    }
}
