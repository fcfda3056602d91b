using Infra.AtoB;
using TMPro;
using UnityEngine;

namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Shows what a reward video granted; Point is the reward icon, where the fly animation starts.
    /// </summary>
    public class CollectItemsFromRVPopup : Popup, ICollectItemsFromRVPopup
    {
        [SerializeField] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Transform _rewardIcon;
        [SerializeField] private Canvas _canvas;

        public string Amount { set => _amountLabel.text = value; }

        public BesierPointInput Point { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            Point = new BesierPointInput { Point = _rewardIcon, Canvas = _canvas };
        }
    }
}
