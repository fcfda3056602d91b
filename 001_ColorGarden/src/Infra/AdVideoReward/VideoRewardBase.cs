using System;
using System.Threading.Tasks;
using Infra.Core;

namespace Infra.AdVideoReward
{
    /// <summary>
    /// A video whose plays to the end are counted per date in local storage. A video granting no
    /// result of its own (T is IVideoRewardResult itself) is an interstitial ad.
    /// </summary>
    public abstract class VideoRewardBase<T> : IVideoReward where T : IVideoRewardResult
    {
        private readonly ILocalStorage _localStorage;
        private readonly IVideoRewardService _videoRewardService;

        protected VideoRewardBase(ILocalStorage localStorage, IVideoRewardService videoRewardService)
        {
            _localStorage = localStorage;
            _videoRewardService = videoRewardService;
            PlayCountPerDate = LoadPlayCount();
        }

        public abstract int PlayCountPerDate { get; set; }

        public abstract T Result { get; }

        private string PlayCountKey => GetType().Name + "PlayCount";

        public async Task<bool> ShowVideo()
        {
            var isCompleted = await _videoRewardService.ShowVideo(typeof(T) != typeof(IVideoRewardResult));
            if (isCompleted)
            {
                PlayCountPerDate = LoadPlayCount() + 1;
                _localStorage.SetData(PlayCountKey, new DatePlayCount { Date = DateTime.Today, Count = PlayCountPerDate });
            }
            return isCompleted;
        }

        /// <summary>
        /// Today's count; a count kept for an earlier date reads as 0.
        /// </summary>
        private int LoadPlayCount()
        {
            var playCount = _localStorage.GetData<DatePlayCount>(PlayCountKey);
            return playCount != null && playCount.Date == DateTime.Today ? playCount.Count : 0;
        }

        private class DatePlayCount
        {
            public DateTime Date { get; set; }

            public int Count { get; set; }
        }
    }
}
