using TMPro;
using UnityEngine;

namespace ColorGarden.Lobby.Views.Popups
{
    /// <summary>
    /// Tells that a world is unlocked, by its name.
    /// </summary>
    public class MapUnlockPopup : Popup, IMapUnlockPopup
    {
        [SerializeField] private TextMeshProUGUI _worldNameLabel;

        public string WorldNameLabel
        {
            get => _worldNameLabel.text;
            set => _worldNameLabel.text = value;
        }
    }
}
