using System.Threading.Tasks;

namespace Infra.AdVideoReward
{
    public interface IVideoReward
    {
        /// <summary>
        /// How many times the video was watched to the end today.
        /// </summary>
        int PlayCountPerDate { get; }

        /// <summary>
        /// Plays the video; true when it was watched to the end.
        /// </summary>
        Task<bool> ShowVideo();
    }
}
